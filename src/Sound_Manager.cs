/*
 * Drives background music and UI/car sound volumes. It picks the event or non-event track, then
 * muffles it with a high-pass filter whose cutoff Update eases toward a target each frame. Car
 * collisions briefly hold the filter on. ChangeVolume methods push clamped volumes to UI sources
 * and car audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sound_Manager : MonoBehaviour {

	AudioSource currentBGSound;
	public AudioSource nonEventSound;
	public AudioSource eventSound;

	AudioHighPassFilter ahpf;
	/// <summary>
	/// While true, Update eases the cutoff toward highPassCutOff; while false, it fades the filter
	/// out.
	/// </summary>
	bool highPassAppliedOnBG;
	/// <summary>
	/// Set for one second after a collision so Update does not fade the filter during that time.
	/// </summary>
	bool temporarilyHalted;
	[System.Serializable]
	public class inGameSounds
	{
		public Car_Selection theCS;
		public GameObject allRCCAudios;
	}
	[Tooltip("Contains all the RCC Sounds , works in garage scene only!")]
	public inGameSounds gameSounds;
	[Tooltip("Assign all UI music here , so volume can be decreased!")]
	public Transform allUISound;
	AudioSource[] allUISounds = new AudioSource[0];

	public AudioSource cpSound;
	void Awake(){
		GetAllUI_Sounds ();
	}
	public bool dullOnStart=true;
	float highPassCutOff=5000;
	// Use this for initialization
	void Start () {

		// The event track is used only when level info exists, the mode is not free roam and
		// eventSound is assigned; otherwise non-event music plays.
		if (InterLevelInfo.instance == null) {
			currentBGSound = nonEventSound;
		}
		else if(InterLevelInfo.instance.gameMode==InterLevelInfo.gameModes.freeRoam)
			currentBGSound=nonEventSound;
		else if(eventSound!=null)
			currentBGSound=eventSound;
		else 
			currentBGSound=nonEventSound;

		ahpf = currentBGSound.GetComponent<AudioHighPassFilter> ();
		if (eventSound != null)
			eventSound.enabled = false;
		// Both sources are disabled before the chosen one is re-enabled, so only one track plays.
		nonEventSound.enabled=false;
		currentBGSound.enabled = true;
		//if we need this dull off
		if (dullOnStart) {
			DullBG (true);
			ahpf.cutoffFrequency = 5000;
		}
		if (gameSounds.theCS != null) {
			// Subscribes only in the garage setup; OnDestroy removes the handler, which is
			// harmless when it was never added.
			RCC_CarControllerV3.OnRCCPlayerCollision += TemporaryDullBG;
		}
	}

	/// <summary>
	/// Passing false only clears the flag, letting Update fade the filter and then disable it.
	/// </summary>
	public void DullBG(bool flag){
		highPassAppliedOnBG = flag;
		if (flag) {
			ahpf.enabled = true;
			ahpf.cutoffFrequency = 100;
			highPassCutOff = 5000;
		}
	}

	public void DullBGToSpecific(float val){
		highPassCutOff = val;
		ahpf.enabled = true;
		ahpf.cutoffFrequency = highPassCutOff;
		highPassAppliedOnBG = true;
	}

	void TemporaryDullBG(RCC_CarControllerV3 RCC,Collision collision){
		if (ahpf == null)
			return;
		ahpf.enabled = true;
		ahpf.cutoffFrequency = highPassCutOff;
		temporarilyHalted = true;
		// Filter stays at highPassCutOff for one second, then Update's fade resumes if the flag is
		// off.
		StartCoroutine (ContinueMusicAfter (1f));
	}

	void OnDestroy(){
		RCC_CarControllerV3.OnRCCPlayerCollision -= TemporaryDullBG;
	}

	IEnumerator ContinueMusicAfter(float f){
		yield return new WaitForSeconds (f);
		temporarilyHalted = false;
	}

	public void SetRCC_SoundsOff(bool Off){
		GetAllRCC_DefaultSounds ();
		gameSounds.allRCCAudios.SetActive (!Off);
	}

	void GetAllRCC_DefaultSounds(){
		if (gameSounds.theCS != null)
			gameSounds.allRCCAudios = gameSounds.theCS.currentCar.transform.Find ("All Audio Sources").gameObject;
		
	}

	void GetAllUI_Sounds(){

		if (allUISound != null) {
			allUISounds = new AudioSource[allUISound.childCount];
			// The array is replaced by every AudioSource found on the holder and its children.
			allUISounds = allUISound.GetComponentsInChildren<AudioSource> ();
		}
	}

	void Update () {
		if (highPassAppliedOnBG) {
			// Lerp by deltaTime*5 covers about 8% of the remaining gap per frame at 60 fps.
			ahpf.cutoffFrequency = Mathf.Lerp (ahpf.cutoffFrequency, highPassCutOff, Time.deltaTime * 5);
		} else {
			if (!temporarilyHalted) {
				if (ahpf.cutoffFrequency > 100)
					ahpf.cutoffFrequency = Mathf.Lerp (ahpf.cutoffFrequency, 0, Time.deltaTime * 5);
				// The fade heads toward 0 but snaps to 100 and disables the filter, so the music
				// plays unfiltered.
				if (ahpf.cutoffFrequency <= 100) {
					ahpf.cutoffFrequency = 100;
					ahpf.enabled = false;
				}
			}
		}
	}

	public void StartEventMusic(){
		currentBGSound=eventSound;
		ahpf=currentBGSound.GetComponent<AudioHighPassFilter>();
		eventSound.enabled=false;
		nonEventSound.enabled=false;
		currentBGSound.enabled=true;
	}

	public void StartNonEventMusic(){
		currentBGSound=nonEventSound;
		ahpf=currentBGSound.GetComponent<AudioHighPassFilter>();
		eventSound.enabled=false;
		nonEventSound.enabled=false;
		currentBGSound.enabled=true;
	}
	public  void ChangeVolumeForSounds(float v){
		// Clamped to 0..1, e.g. 1.4 becomes 1 and -0.2 becomes 0.
		if (v > 1)
			v = 1;
		if (v < 0)
			v = 0;
		foreach(AudioSource a in allUISounds)
			a.volume = v;
		
		GetAllRCC_DefaultSounds();
		if (gameSounds.allRCCAudios != null) {
			AudioSource[] theseAll = gameSounds.allRCCAudios.GetComponentsInChildren<AudioSource> ();
			foreach (AudioSource a in theseAll)
				a.volume = v;
		}
	}
	public void ChangeVolumeForMusic(float v){
		if (v > 1)
			v = 1;
		if (v < 0)
			v = 0;
		currentBGSound.volume = v;
	}
}
