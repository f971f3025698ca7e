/*
 * Checks a car's speed when it enters this trigger while roughly facing opposite this trap's
 * forward.
 */
using UnityEngine;

public class speedTrap : MonoBehaviour {

	public float winningSpeed=0;

	void OnTriggerEnter(Collider col){
		if (col.GetComponent<Checkpoint_Resetter> () != null) {
			Checkpoint_Resetter ccol = col.GetComponent<Checkpoint_Resetter> ();
			// A dot product below -0.5 means more than 120 degrees apart; gear above 0 excludes
			// reverse.
			if (Vector3.Dot (transform.forward, col.transform.forward) < -0.5f && ccol.theRCCV3.currentGear > 0) {
				ccol.CheckSpeedTrap (winningSpeed, GetComponent<AudioSource> ());
			}

		}
	}

}
