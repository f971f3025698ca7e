/*
 * Each frame, stretches a line renderer from this object to the anchor of the chosen part on the
 * garage manager's current car. It then turns this object toward the camera and scales it with the
 * camera distance.
 */
using UnityEngine;

public class Control_LR : MonoBehaviour {
    public LineRenderer theLR;
    public Fenlano_Garage_Manager theMGM;
    public Transform cam;
    public typesOfParts part = typesOfParts.Bonnet;

    void Update () {
        theLR.SetPosition(0, transform.position);
        if (part == typesOfParts.Bonnet) theLR.SetPosition(1, theMGM.currentGC.bonnetLR.position);
        if (part == typesOfParts.Roof) theLR.SetPosition(1, theMGM.currentGC.roofLR.position);
        if (part == typesOfParts.SidePanel) theLR.SetPosition(1, theMGM.currentGC.sidePanelLR.position);
        if (part == typesOfParts.Trunk) theLR.SetPosition(1, theMGM.currentGC.trunkLR.position);

        if (cam != null)
        {
            transform.LookAt(cam);
            float d = Vector3.Distance(transform.position, cam.position);
            // Scale grows linearly with distance: at 7.5 units s is 1.5, at 15 units it is 3.
            float s = d / 7.5f * 1.5f;
            // The negated x flips the object along its local x axis after LookAt has turned it.
            transform.localScale = new Vector3(-s, s, s);
        }
    }

    public enum typesOfParts { Bonnet, Roof, SidePanel, Trunk};
}
