/*
 * Turns a garage camera by touch. On each Update while enablePanning is set, theMP's pan values
 * become per-frame pitch and yaw deltas added to the local rotation, with pitch kept between -5°
 * and 20°.
 */
using UnityEngine;

public class Fenlano_Garage_Cam : MonoBehaviour
{
	public Fenlano_Pan theMP;

	public float speed = 10f;

	private float xPan;

	private float yPan;

	public bool enablePanning = true;

	private void Update()
	{
		if (enablePanning)
		{
			PannedCameraMovement();
		}
	}

	private void PannedCameraMovement()
	{
		// These are deltas, not totals: xVal 3 at speed 10 and deltaTime 0.02 turns the yaw by
		// 0.6° this frame, and positive yVal lowers the pitch angle.
		xPan = theMP.xVal * Time.deltaTime * speed;
		yPan = theMP.yVal * Time.deltaTime * speed;
		base.transform.localEulerAngles += new Vector3(0f - yPan, xPan);
		base.transform.localEulerAngles = new Vector3(ClampAngle(base.transform.localEulerAngles.x, -5f, 20f), base.transform.localEulerAngles.y, base.transform.localEulerAngles.z);
	}

	/// <summary>
	/// Works like Fenlano_Camera.ClampAngle and returns 0–360 form, so a pitch of -5 comes back as
	/// 355.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		angle = Mathf.Repeat(angle, 360f);
		min = Mathf.Repeat(min, 360f);
		max = Mathf.Repeat(max, 360f);
		bool flag = false;
		float num = min;
		float num2 = angle;
		if (min > 180f)
		{
			flag = !flag;
			num -= 180f;
		}
		if (angle > 180f)
		{
			flag = !flag;
			num2 -= 180f;
		}
		bool flag2 = (flag ? (num2 < num) : (num2 > num));
		if (!flag2)
		{
			angle = min;
		}
		flag = false;
		num2 = angle;
		float num3 = max;
		if (angle > 180f)
		{
			flag = !flag;
			num2 -= 180f;
		}
		if (max > 180f)
		{
			flag = !flag;
			num3 -= 180f;
		}
		flag2 = (flag ? (num2 > num3) : (num2 < num3));
		if (!flag2)
		{
			angle = max;
		}
		return angle;
	}
}
