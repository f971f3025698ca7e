using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Photo mode: pauses the race and turns the photo camera's post-processing on; leaving resumes and
/// turns it off.
/// </summary>
public class Photography_CameraScript : MonoBehaviour
{
    public VignetteAndChromaticAberration postProcessing;

    public void Turn_Off_PostProcessing()
    {
        postProcessing.enabled = false;
    }

    public void Enter_PhotographyMode()
    {
        Time.timeScale = 0;
        postProcessing.enabled = true;
    }

    public void Exit_PhotographyMode()
    {
        Time.timeScale = 1;
        Turn_Off_PostProcessing();
    }
}
