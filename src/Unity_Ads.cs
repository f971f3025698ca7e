/*
 * Initializes Unity Ads and shows the "rewardedVideo" placement. Callers add a handler to
 * onCompletedRewarded, which runs only when the ad finishes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
public class Unity_Ads : MonoBehaviour {
	public string gameID="YOUR_GAME_ID";
	public bool testMode;

	public delegate void OnCompletedRewarded();
	public static OnCompletedRewarded onCompletedRewarded;

	public GameObject noAdsUI;
	// Use this for initialization
	void Start () {
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize (gameID, testMode);
		}
		if (noAdsUI != null)
			noAdsUI.SetActive (false);
	}

	public void ShowRewardedAd()
	{
		// When no ad is ready, a notice shows for two seconds and pending handlers are dropped.
		if (Advertisement.IsReady ("rewardedVideo")) {
			var options = new ShowOptions{ resultCallback = HandleShowResult }; 
			Advertisement.Show ("rewardedVideo", options);
		} else {
			Debug.Log ("Unity Rewarded Ad Not Ready!");
			if (noAdsUI != null) {
				noAdsUI.SetActive (true);
				Invoke ("TurnOffNoAdsUI", 2f);
			}
			// The delegate is cleared on every outcome, so callers must subscribe again before
			// each ShowRewardedAd.
			onCompletedRewarded = null;
		}

	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			if (onCompletedRewarded != null)
				onCompletedRewarded ();
			onCompletedRewarded=null;
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			onCompletedRewarded=null;
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			onCompletedRewarded=null;
			break;
		}
	}


	/// <summary>
	/// Compares each subscribed method with d, letting callers avoid adding the same handler twice.
	/// </summary>
	public bool IsEventHandlerRegistered(System.Reflection.MethodInfo d)
	{
		if (onCompletedRewarded != null) {
			foreach (System.Delegate del in onCompletedRewarded.GetInvocationList()) {
				if (del.Method == d) {
					return true;
				}
			}
		}
		return false;
	}
	void TurnOffNoAdsUI(){
		noAdsUI.SetActive (false);
	}
}
