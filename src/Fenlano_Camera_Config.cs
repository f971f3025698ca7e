/*
 * Holds a car's camera rig transforms and offset, read by ChangeCarTarget.
 */
using UnityEngine;

public class Fenlano_Camera_Config : MonoBehaviour
{
	public Transform defaultCamPoint;

	public Transform camPanner;

	public Transform internalCamPoint;

	public Transform canvas3DPoint;

	public Vector3 camPosOffset;
}
