/*
 * Starts parkour, checkpoint or drift races from indexed start markers. Each start method reads
 * the Checkpoint under the chosen marker and copies its position, yaw, race object, checkpoint
 * list and star thresholds into the selected car's currentCarCR. It then sets raceType and calls
 * ConfirmRaceStart last, after every field is in place.
 */
using UnityEngine;

public class World_Objects_Manager : MonoBehaviour {


	public GameObject[] allStartPositions;
	Car_Selection theCS;

	/// <summary>
	/// Stays -1 until a start method records an index.
	/// </summary>
	public int lastPlayedLevel=-1;
	// Use this for initialization
	void Awake () {
		// Needs a Car_Selection on the same GameObject; the start methods dereference it.
		theCS=GetComponent<Car_Selection>();
	}
	
	public void ShowAllStartPositions(bool flag){
		foreach (GameObject g in allStartPositions) {
			g.SetActive (flag);
		}
	}
	public void StartParkour(int i){
		lastPlayedLevel = i;
		// An index outside allStartPositions throws IndexOutOfRangeException before any race field
		// changes.
		GameObject now = allStartPositions [i];
		Checkpoint cp = now.GetComponentInChildren<Checkpoint> ();
		theCS.currentCarCR.tempPos=now.transform.position;
		// Keeps only yaw, e.g. marker angles (10,90,5) give (0,90,0), so the car starts level.
		theCS.currentCarCR.tempRot=new Vector3(0,now.transform.eulerAngles.y,0);
		theCS.currentCarCR.tempRaceObj=cp.raceObj;
		theCS.currentCarCR.allCPs=new Transform[cp.allCheckpoints.Length];
		theCS.currentCarCR.allCPs=cp.allCheckpoints;
		// Type 1 sets no completion time, unlike checkpoint races.
		theCS.currentCarCR.raceType=1;
		theCS.currentCarCR.val2Stars = cp.time2Stars;
		theCS.currentCarCR.val3Stars = cp.time3Stars;

		theCS.currentCarCR.ConfirmRaceStart ();
	}
		
	public void StartCheckpoint(int i){
		lastPlayedLevel = i;
		GameObject now = allStartPositions [i];
		Debug.Log ("Selected Checkpoint Level : " + now);
		Checkpoint cp = now.GetComponentInChildren<Checkpoint> ();
		theCS.currentCarCR.tempPos=now.transform.position;
		theCS.currentCarCR.tempRot=new Vector3(0,now.transform.eulerAngles.y,0);
		theCS.currentCarCR.tempRaceObj=cp.raceObj;
		theCS.currentCarCR.allCPs=new Transform[cp.allCheckpoints.Length];
		theCS.currentCarCR.allCPs=cp.allCheckpoints;
		theCS.currentCarCR.timeToComplete=cp.raceCompletionTime;
		theCS.currentCarCR.val2Stars = cp.time2Stars;
		theCS.currentCarCR.val3Stars = cp.time3Stars;
		theCS.currentCarCR.raceType=2;

		theCS.currentCarCR.ConfirmRaceStart ();
	}

	public void StartDrift(int i){
		lastPlayedLevel = i;
		GameObject now = allStartPositions [i];
		Debug.Log ("Selected Drift Level : " + now);
		Checkpoint cp = now.GetComponentInChildren<Checkpoint> ();
		theCS.currentCarCR.tempPos=now.transform.position;
		theCS.currentCarCR.tempRot=new Vector3(0,now.transform.eulerAngles.y,0);
		theCS.currentCarCR.tempRaceObj=cp.raceObj;
		theCS.currentCarCR.allCPs=new Transform[cp.allCheckpoints.Length];
		theCS.currentCarCR.allCPs=cp.allCheckpoints;
		// Drift reuses raceCompletionTime as the score to beat, truncated to int: 1500.7 becomes
		// 1500.
		theCS.currentCarCR.driftScoreToBeat=(int)cp.raceCompletionTime;
		theCS.currentCarCR.val2Stars = (int)cp.time2Stars;
		theCS.currentCarCR.val3Stars = (int)cp.time3Stars;
		theCS.currentCarCR.raceType=3;

		theCS.currentCarCR.ConfirmRaceStart ();
	}

}
