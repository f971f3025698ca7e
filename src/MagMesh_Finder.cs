/*
 * Shows a waypoint path and consumes it as the object moves. Pressing M toggles a LineRenderer
 * drawn from this object through the route transforms to point. While it is shown, a waypoint
 * within cutOffDistance is dropped from the front of route, and reaching the last one switches the
 * display off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagMesh_Finder : MonoBehaviour
{
    public MagMesh theMM;

    public Transform point;
    public List<Transform> route;
    bool findRoute = false;

    public LineRenderer theLR;

    bool updatedOnce = false;

    public float cutOffDistance = 10f;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            findRoute = !findRoute;
        }
        if (findRoute == true)
        {
            theLR.enabled = true;

            theLR.SetPosition(0, this.transform.position);
            // updatedOnce is never reset, so later toggles reuse the positions set by this first
            // build.
            if (!updatedOnce)
            {
                if (route.Count > 0)
                {
                    // Slot 0 is this object, slots 1 to n are the waypoints, and the last slot is
                    // point; e.g. 3 waypoints give 5 positions.
                    theLR.positionCount = route.Count + 2;
                    for (int i = 0; i < route.Count; i++)
                    {
                        theLR.SetPosition(i + 1, route[i].position);
                    }
                    theLR.SetPosition(theLR.positionCount - 1, point.position);
                    updatedOnce = true;
                }
            }
            if (route.Count > 0 && Vector3.Distance(this.transform.position, route[0].position) < cutOffDistance)
            {
                if (route.Count == 1)
                {
                    findRoute = false;
                }
                route.RemoveAt(0);
                // Shifts the remaining waypoints down one slot after the front one is removed.
                for (int i = 0; i < route.Count; i++)
                {
                    theLR.SetPosition(i + 1, route[i].position);
                }
            }
        }
        else
        {
            theLR.enabled = false;
        }
    }
}
