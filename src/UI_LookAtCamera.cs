/*
 * Turns a world-space object each frame so its forward axis points away from the target camera,
 * easing the rotation with Slerp. ClampAngle is a static helper that limits an angle to a wrapped
 * range.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LookAtCamera : MonoBehaviour {
	public Fenlano_Camera target;
	public bool inDriftingAlso;
	public float lookSpeed = 10;

	// Update is called once per frame
	void LateUpdate () {
		if (!inDriftingAlso) {
			// When drifting is not included, the rotation is frozen while the camera is tilted.
			if (!target.camTilted) {
				Vector3 dir = Vector3.Normalize (target.transform.position - transform.position);
				dir.y = Mathf.Clamp (dir.y, -10, 10);
				Quaternion rotateGoal = Quaternion.LookRotation (-dir);

				transform.rotation = Quaternion.Slerp (transform.rotation, rotateGoal, Time.deltaTime * lookSpeed);
			}
		} else {
			Vector3 dir = Vector3.Normalize (target.transform.position - transform.position);
			dir.y = Mathf.Clamp (dir.y, -10, 10);
			Quaternion rotateGoal = Quaternion.LookRotation (-dir);

			transform.rotation = Quaternion.Slerp (transform.rotation, rotateGoal, Time.deltaTime * lookSpeed);
		}
	}

	/// <summary>
	/// Wraps all values into 0..360 and compares them in half-circles. ClampAngle(90,-45,45): min
	/// becomes 315, the min test passes, 90 is above 45, so it returns 45; ClampAngle(30,-45,45)
	/// returns 30 unchanged.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {

		angle = Mathf.Repeat(angle, 360);
		min = Mathf.Repeat(min, 360);
		max = Mathf.Repeat(max, 360);
		bool inverse = false;
		float tmin = min;
		float tangle = angle;
		if(min > 180){inverse = !inverse; tmin -= 180;}
		if(angle > 180){
			inverse = !inverse; tangle -= 180;
		}
		bool result = !inverse ? tangle > tmin : tangle < tmin;
		if(!result)
			angle = min;

		inverse = false;
		tangle = angle;
		float tmax = max;
		if(angle > 180){
			inverse = !inverse; tangle -= 180;
		}
		if(max > 180){
			inverse = !inverse; tmax -= 180;
		}

		result = !inverse ? tangle < tmax : tangle > tmax;
		if(!result)
			angle = max;
		return angle;		
	}
}
