/*
 * Drives brake visuals from the car controller each frame: every lens flare under brakeLights gets
 * the controller's brakeInput as its brightness, and every trail renderer under trailLights has
 * its object switched on while that input is above zero and off otherwise.
 */
using UnityEngine;

public class Fenlano_Brakes : MonoBehaviour
{
    public GameObject brakeLights;
    public GameObject trailLights;

    RCC_CarControllerV3 theRCCV3;

    LensFlare[] allFlares;
    TrailRenderer[] allTrails;

    void Start()
    {
        // The controller is read from this same object, and the flare and trail components are
        // gathered only once, here in Start.
        theRCCV3 = this.GetComponent<RCC_CarControllerV3>();
        allFlares = new LensFlare[brakeLights.transform.childCount];
        allFlares = brakeLights.GetComponentsInChildren<LensFlare>();
        allTrails = new TrailRenderer[trailLights.transform.childCount];
        allTrails = trailLights.GetComponentsInChildren<TrailRenderer>();

    }

    void Update()
    {
        float brakeInput = theRCCV3.brakeInput;
        foreach (LensFlare lf in allFlares)
        {
            lf.brightness = brakeInput;
        }
        foreach (TrailRenderer tr in allTrails)
        {
            if (brakeInput > 0f)
            {
                tr.gameObject.SetActive(true);
            }
            else
            {
                tr.gameObject.SetActive(false);
            }
        }
    }
}
