// Stand-in for the standard assets' image effect (UnityStandardAssets.ImageEffects): a camera
// component that is only on or off; no image is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
    {
    }
}
