/*
 * Sets the linked Checkpoint's startEffect flag when a collider carrying a Checkpoint_Resetter
 * enters this trigger, and clears it when that collider leaves.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour
{
    public Checkpoint theC;

    private void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Checkpoint_Resetter>() != null)
        {
            theC.startEffect = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.GetComponent<Checkpoint_Resetter>() != null)
        {
            theC.startEffect = false;
        }
    }
}
