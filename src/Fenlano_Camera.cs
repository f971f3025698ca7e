/*
 * Drives a chase camera for an RCC car controller with three switchable views: a default chase
 * view, a closer chase view and an in-car driver view, cycled by the C key or ChangeCamera. Update
 * works out the drift yaw offset and times out touch panning. LateUpdate, which Unity runs after
 * every Update, then places the camera for the active view. The chase views put the camera in
 * world space behind the defaultCam pivot at a smoothed yaw and height, widening field of view and
 * distance by gear or boost, while the driver view parents the camera to driverCam. Touch panning
 * through theMP rotates the panner parent in the chase views or driverCam in the driver view, and
 * stoppedPanning with tempTimer decides when following resumes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public partial class Fenlano_Camera : MonoBehaviour
{
	/// <summary>
	/// The car being followed; its transform and its steer, gas, brake, gear, boost, NoS and drift
	/// fields drive the framing.
	/// </summary>
	public RCC_CarControllerV3 target;

	/// <summary>
	/// Pivot that the chase views sit behind and look at; ChangeCarTarget replaces it from the
	/// car's Fenlano_Camera_Config.
	/// </summary>
	public Transform defaultCam;

	public Transform closeCam;

	/// <summary>
	/// World point the panner parent is moved onto each frame while a chase view has panning
	/// enabled.
	/// </summary>
	public Transform panningPoint;

	/// <summary>
	/// Parent of this camera, captured in Start; chase-view panning rotates it, and ChangeCamera
	/// reparents the camera to it for the default and close views.
	/// </summary>
	private Transform panner;

	private Transform targetT;

	private Transform thisT;

	private Rigidbody targetRigid;

	private Camera thisC;

	private Animator thisAnime;

	private VignetteAndChromaticAberration theVC;

	/// <summary>
	/// Active view; LateUpdate switches on it, and ChangeCamera cycles it default, driver, close,
	/// then default again.
	/// </summary>
	public AllCams currentCamera;

	public bool enableDriftCam;

	public bool enablePanning;

	public bool useColorAberration;

	[Header("For Default Camera")]
	public float camDistance;

	/// <summary>
	/// Inspector camDistance captured in Start; the framing code eases camDistance toward multiples
	/// of it from 1.0 to 1.2.
	/// </summary>
	private float initCamDistance;

	public float camHeight;

	[Range(10f, 200f)]
	public float movableDrawDistance = 10f;

	/// <summary>
	/// Multiplied by Time.deltaTime to give the Lerp factor for height; Mathf.Lerp clamps that
	/// factor to 1, so a rate of 10 at 60 fps closes about 17% of the gap each frame.
	/// </summary>
	public float posLerpRate = 10f;

	public float rotLerpRate = 10f;

	/// <summary>
	/// Yaw offset in degrees that the chase view swings toward during a full-lock drift; its sign
	/// follows steerInput.
	/// </summary>
	public float turnRotOffset = 10f;

	public bool reversedViewAllowed = true;

	[HideInInspector]
	public bool reversing;

	[Header("For Close Camera")]
	public float closeCamDistance;

	private float initCloseCamDistance;

	public float closeCamHeight;

	[Header("For Panable Camera")]
	public Fenlano_Pan theMP;

	public float panDistance = 5f;

	public float panSpeed = 10f;

	public float xPan;

	public float yPan;

	/// <summary>
	/// True while the view follows the car; LateUpdate clears it when pan input starts, and Update
	/// sets it again after resetTime seconds without touch.
	/// </summary>
	private bool stoppedPanning = true;

	public float resetTime = 4f;

	/// <summary>
	/// Seconds left before an untouched pan ends; refilled to resetTime on every touching frame.
	/// </summary>
	private float tempTimer = 4f;

	[Header("For Driver Camera")]
	public Transform driverCam;

	public Vector3 camPosOffset;

	/// <summary>
	/// driverCam's local seat position, restored on every driver-view frame so panning never moves
	/// the seat point.
	/// </summary>
	private Vector3 initPos;

	/// <summary>
	/// Drift yaw added to the chase yaw; Update eases it toward plus or minus turnRotOffset, or
	/// snaps it to 0.
	/// </summary>
	private float camOffsetOnTurns;

	public bool camTilted;

	public bool leftDrift;

	public bool rightDrift;

	public enum AllCams
	{
		defaultCamera = 0,
		closeCamera = 1,
		driverCamera = 2
	}

	private void Start()
	{
		targetT = target.transform;
		targetRigid = target.GetComponent<Rigidbody>();
		thisT = transform;
		thisC = GetComponent<Camera>();
		panner = thisT.parent;
		thisAnime = GetComponent<Animator>();
		theVC = GetComponent<VignetteAndChromaticAberration>();
		// The aberration effect starts off; the boost branches switch it on only when
		// useColorAberration is set.
		theVC.enabled = false;
		// With no rig assigned, the rig is pulled from the target's Fenlano_Camera_Config, which
		// also fills driverCam before it is read below.
		if (defaultCam == null)
		{
			ChangeCarTarget(target);
		}
		initCamDistance = camDistance;
		initCloseCamDistance = closeCamDistance;
		thisC.fieldOfView = 50f;
		initPos = driverCam.localPosition;
		thisC.layerCullDistances = new float[32] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, movableDrawDistance, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
	}

	/// <summary>
	/// The car must carry a Fenlano_Camera_Config. initPos is refreshed so the driver view snaps
	/// to the new car's seat point.
	/// </summary>
	public void ChangeCarTarget(RCC_CarControllerV3 t)
	{
		Debug.Log("Changing camera target to " + t.name);
		target = t;
		targetT = t.transform;
		targetRigid = target.GetComponent<Rigidbody>();
		Fenlano_Camera_Config component = t.GetComponent<Fenlano_Camera_Config>();
		defaultCam = component.defaultCamPoint;
		panningPoint = component.camPanner;
		driverCam = component.internalCamPoint;
		initPos = driverCam.localPosition;
		camPosOffset = component.camPosOffset;
	}

	private void Update()
	{
		// Drift tilt runs when panning is off, or when at least one pan value is zero; the two
		// branches below do the same work.
		if (enableDriftCam)
		{
			if (!enablePanning)
			{
				if (target.driftingNow)
				{
					// Only full lock counts, so steerInput must be exactly 1 or -1. Example:
					// turnRotOffset 10 with steer -1 eases the offset toward -10 degrees by a
					// factor of 10·deltaTime per frame and flags a left drift.
					if (target.steerInput == 1f || target.steerInput == -1f)
					{
						camOffsetOnTurns = Mathf.Lerp(camOffsetOnTurns, turnRotOffset * target.steerInput, Time.deltaTime * 10f);
						camTilted = true;
						if (target.steerInput == 1f)
						{
							rightDrift = true;
							leftDrift = false;
						}
						else
						{
							rightDrift = false;
							leftDrift = true;
						}
					}
					else
					{
						camOffsetOnTurns = 0f;
						camTilted = false;
						rightDrift = false;
						leftDrift = false;
					}
				}
				else
				{
					camOffsetOnTurns = 0f;
					camTilted = false;
					rightDrift = false;
					leftDrift = false;
				}
			}
			else if (theMP.xVal == 0f || theMP.yVal == 0f)
			{
				if (target.driftingNow)
				{
					if (target.steerInput == 1f || target.steerInput == -1f)
					{
						camOffsetOnTurns = Mathf.Lerp(camOffsetOnTurns, turnRotOffset * target.steerInput, Time.deltaTime * 10f);
						camTilted = true;
						if (target.steerInput == 1f)
						{
							rightDrift = true;
							leftDrift = false;
						}
						else
						{
							rightDrift = false;
							leftDrift = true;
						}
					}
					else
					{
						camOffsetOnTurns = 0f;
						camTilted = false;
						rightDrift = false;
						leftDrift = false;
					}
				}
				else
				{
					camOffsetOnTurns = 0f;
					camTilted = false;
					rightDrift = false;
					leftDrift = false;
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			ChangeCamera();
		}
		// Chase views: the panner follows panningPoint, and after resetTime seconds without touch
		// the pan ends and theMP's values are zeroed, so LateUpdate's idle test sees no pan.
		if (currentCamera == AllCams.defaultCamera || currentCamera == AllCams.closeCamera)
		{
			if (!enablePanning)
			{
				return;
			}
			if (stoppedPanning)
			{
				panner.position = panningPoint.position;
				return;
			}
			panner.position = panningPoint.position;
			if (!theMP.touching)
			{
				if (tempTimer > 0f)
				{
					tempTimer -= Time.deltaTime;
					return;
				}
				if (tempTimer <= 0f)
				{
					tempTimer = 0f;
					stoppedPanning = true;
					theMP.xVal = 0f;
					theMP.yVal = 0f;
				}
			}
			else
			{
				tempTimer = resetTime;
			}
		}
		else if (enablePanning && !stoppedPanning)
		{
			if (!theMP.touching)
			{
				if (tempTimer > 0f)
				{
					tempTimer -= Time.deltaTime;
					return;
				}
				if (tempTimer <= 0f)
				{
					tempTimer = 0f;
					stoppedPanning = true;
					theMP.xVal = 0f;
					theMP.yVal = 0f;
					xPan = 0f;
					yPan = 0f;
				}
			}
			else
			{
				tempTimer = resetTime;
			}
		}
	}

	private void LateUpdate()
	{
		switch (currentCamera)
		{
		case AllCams.defaultCamera:
			if (!target)
			{
				break;
			}
			if (!enablePanning)
			{
				DefaultCameraMovement();
				break;
			}
			// The pan is idle when there is no raw input or both pan values are zero. While idle
			// with stoppedPanning still false, nothing moves the camera until Update's timeout
			// sets the flag.
			if ((theMP.xInput == 0f && theMP.yInput == 0f) || (theMP.xVal == 0f && theMP.yVal == 0f))
			{
				if (stoppedPanning)
				{
					DefaultCameraMovement();
				}
				break;
			}
			stoppedPanning = false;
			PannedCameraMovement();
			break;
		case AllCams.closeCamera:
			if (!target)
			{
				break;
			}
			if (!enablePanning)
			{
				CloseCameraMovement();
				break;
			}
			if ((theMP.xInput == 0f && theMP.yInput == 0f) || (theMP.xVal == 0f && theMP.yVal == 0f))
			{
				if (stoppedPanning)
				{
					CloseCameraMovement();
				}
				break;
			}
			stoppedPanning = false;
			PannedCameraMovement();
			break;
		case AllCams.driverCamera:
			if (!enablePanning)
			{
				DriverViewCameraMovement();
			}
			else if (theMP.xInput == 0f && theMP.yInput == 0f)
			{
				if (stoppedPanning)
				{
					DriverViewCameraMovement();
				}
				else
				{
					DriverViewPanning();
				}
			}
			else
			{
				DriverViewPanning();
			}
			break;
		}
	}

	private void OnDisable()
	{
		leftDrift = false;
		rightDrift = false;
	}

	/// <summary>
	/// Chase view: eases field of view and distance for the car's state, then places the camera
	/// behind the defaultCam pivot at a smoothed yaw and height and aims it at the pivot.
	/// </summary>
	private void DefaultCameraMovement()
	{
		// The boost look needs _boostInput above 1 and NoS above 10; it eases toward a 100° field
		// of view and 1.2× distance and plays the shake animation.
		if (target._boostInput > 1f && target.NoS > 10f)
		{
			thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 100f, Time.deltaTime);
			camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.2f, Time.deltaTime * 2f);
			if (useColorAberration)
			{
				theVC.enabled = true;
			}
			thisAnime.Play("Camera Shake");
		}
		else
		{
			if (target.brakeInput == 0f && target.handbrakeInput == 0f && !target.driftingNow)
			{
				// Gear 0 gives the base framing, gears 1 and 2 the widest (75° at 1.05×), and any
				// other gear, negative values included, 65° at 1.1×.
				if (target.currentGear == 0)
				{
					camDistance = Mathf.Lerp(camDistance, initCamDistance * 1f, Time.deltaTime);
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 60f, Time.deltaTime * 2f);
				}
				else if (target.currentGear > 0 && target.currentGear < 3)
				{
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 75f, Time.deltaTime);
					camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.05f, Time.deltaTime);
				}
				else
				{
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 65f, Time.deltaTime);
					camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.1f, Time.deltaTime * 2f);
				}
			}
			else
			{
				camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.05f, Time.deltaTime);
				thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 60f, Time.deltaTime * 2f);
			}
			if (useColorAberration)
			{
				theVC.enabled = false;
			}
			thisAnime.Play("No Shake");
		}
		float num = defaultCam.position.y + camHeight;
		float y = thisT.position.y;
		float num2 = 0f;
		// Braking in gear 0 or below latches reversing, and gas without brake releases it; any
		// other input keeps the last state.
		if (reversedViewAllowed)
		{
			if (target.brakeInput == 0f)
			{
				if (target.gasInput > 0f)
				{
					reversing = false;
				}
			}
			else if (target.currentGear <= 0)
			{
				reversing = true;
			}
			if (!reversing)
			{
				num2 = targetT.eulerAngles.y + camOffsetOnTurns;
			}
			else
			{
				// Reversing swings the yaw by 180° to view the car from the front and takes the
				// height from the car rather than the pivot.
				num2 = targetT.eulerAngles.y + camOffsetOnTurns + 180f;
				num = targetT.position.y + camHeight * 1.2f;
			}
		}
		else
		{
			num2 = targetT.eulerAngles.y + camOffsetOnTurns;
		}
		float y2 = thisT.eulerAngles.y;
		// LerpAngle takes the short way round, so a yaw of 350° easing toward 10° passes through
		// 0° rather than 180°.
		y2 = Mathf.LerpAngle(y2, num2, rotLerpRate * Time.deltaTime);
		y = Mathf.Lerp(y, num, posLerpRate * Time.deltaTime);
		Quaternion quaternion = Quaternion.Euler(0f, y2, 0f);
		// Example: pivot (0,1,0), yaw 0 and camDistance 6 give (0,1,-6) before the height is
		// swapped for the smoothed y.
		thisT.position = defaultCam.position;
		thisT.position -= quaternion * Vector3.forward * camDistance;
		thisT.position = new Vector3(thisT.position.x, y, thisT.position.z);
		// Pitch is never set directly; LookAt derives it from the camera's height relative to the
		// pivot.
		thisT.LookAt(defaultCam);
	}

	/// <summary>
	/// Close view: placed like DefaultCameraMovement, but with closeCamDistance and closeCamHeight,
	/// and still orbiting the defaultCam pivot.
	/// </summary>
	private void CloseCameraMovement()
	{
		if (target.boostInput == 1f)
		{
			if (target.brakeInput == 0f && target.handbrakeInput == 0f && !target.driftingNow)
			{
				if (target.currentGear == 0)
				{
					closeCamDistance = Mathf.Lerp(closeCamDistance, initCloseCamDistance * 1f, Time.deltaTime);
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 60f, Time.deltaTime * 2f);
				}
				else if (target.currentGear > 0 && target.currentGear < 3)
				{
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 75f, Time.deltaTime);
					closeCamDistance = Mathf.Lerp(closeCamDistance, initCloseCamDistance * 1.05f, Time.deltaTime);
				}
				else
				{
					thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 65f, Time.deltaTime);
					closeCamDistance = Mathf.Lerp(closeCamDistance, initCloseCamDistance * 1.1f, Time.deltaTime * 2f);
				}
			}
			else
			{
				closeCamDistance = Mathf.Lerp(closeCamDistance, initCloseCamDistance * 1.05f, Time.deltaTime);
				thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 60f, Time.deltaTime * 2f);
			}
			if (useColorAberration)
			{
				theVC.enabled = false;
			}
			thisAnime.Play("No Shake");
		}
		else
		{
			thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 100f, Time.deltaTime);
			closeCamDistance = Mathf.Lerp(closeCamDistance, initCloseCamDistance * 1.2f, Time.deltaTime * 2f);
			if (useColorAberration)
			{
				theVC.enabled = true;
			}
			thisAnime.Play("Camera Shake");
		}
		float num = defaultCam.position.y + closeCamHeight;
		float y = thisT.position.y;
		float num2 = 0f;
		if (reversedViewAllowed)
		{
			if (target.brakeInput == 0f)
			{
				if (target.gasInput > 0f)
				{
					reversing = false;
				}
			}
			else if (target.currentGear <= 0)
			{
				reversing = true;
			}
			if (!reversing)
			{
				num2 = targetT.eulerAngles.y + camOffsetOnTurns;
			}
			else
			{
				num2 = targetT.eulerAngles.y + camOffsetOnTurns + 180f;
				num = targetT.position.y + closeCamHeight * 1.2f;
			}
		}
		else
		{
			num2 = targetT.eulerAngles.y + camOffsetOnTurns;
		}
		float y2 = thisT.eulerAngles.y;
		y2 = Mathf.LerpAngle(y2, num2, rotLerpRate * Time.deltaTime);
		y = Mathf.Lerp(y, num, posLerpRate * Time.deltaTime);
		Quaternion quaternion = Quaternion.Euler(0f, y2, 0f);
		thisT.position = defaultCam.position;
		thisT.position -= quaternion * Vector3.forward * closeCamDistance;
		thisT.position = new Vector3(thisT.position.x, y, thisT.position.z);
		thisT.LookAt(defaultCam);
	}

	private void PannedCameraMovement()
	{
		Debug.Log("Panned Cam Movement!");
		// Here the pan values are per-frame pitch and yaw deltas, not accumulated angles.
		xPan = theMP.xVal * Time.deltaTime * 10f;
		yPan = theMP.yVal * Time.deltaTime * 10f;
		// Positive yVal lowers the pitch angle. Pitch is clamped to -20..30°, then each axis eases
		// toward its target at panSpeed·deltaTime. Example: xVal 5 at deltaTime 0.02 aims 1° of
		// extra yaw.
		Vector3 vector = panner.eulerAngles + new Vector3(0f - yPan, xPan, 0f);
		vector.x = ClampAngle(vector.x, -20f, 30f);
		panner.eulerAngles = new Vector3(Mathf.LerpAngle(panner.eulerAngles.x, vector.x, Time.deltaTime * panSpeed), Mathf.LerpAngle(panner.eulerAngles.y, vector.y, Time.deltaTime * panSpeed), Mathf.LerpAngle(panner.eulerAngles.z, vector.z, Time.deltaTime * panSpeed));
	}

	/// <summary>
	/// Driver view: on every frame, reparents the camera under driverCam at camPosOffset, restores
	/// driverCam's seat position and eases its local rotation back to zero at 5·deltaTime, undoing
	/// any leftover pan.
	/// </summary>
	private void DriverViewCameraMovement()
	{
		thisT.parent = driverCam;
		thisT.localPosition = camPosOffset;
		driverCam.localPosition = initPos;
		driverCam.localEulerAngles = new Vector3(Mathf.LerpAngle(driverCam.localEulerAngles.x, 0f, Time.deltaTime * 5f), Mathf.LerpAngle(driverCam.localEulerAngles.y, 0f, Time.deltaTime * 5f), Mathf.LerpAngle(driverCam.localEulerAngles.z, 0f, Time.deltaTime * 5f));
		thisT.localEulerAngles = Vector3.zero;
		if (target.boostInput == 1f)
		{
			if (target.currentGear == 0)
			{
				camDistance = Mathf.Lerp(camDistance, initCamDistance, Time.deltaTime);
				thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 60f, Time.deltaTime * 2f);
			}
			else if (target.currentGear > 0 && target.currentGear < 3)
			{
				thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 75f, Time.deltaTime);
				camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.1f, Time.deltaTime);
			}
			else
			{
				thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 65f, Time.deltaTime);
				camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.2f, Time.deltaTime * 2f);
			}
			if (useColorAberration)
			{
				theVC.enabled = false;
			}
			thisAnime.Play("No Shake");
		}
		else if (target.NoS > 10f)
		{
			thisC.fieldOfView = Mathf.Lerp(thisC.fieldOfView, 80f, Time.deltaTime);
			camDistance = Mathf.Lerp(camDistance, initCamDistance * 1.2f, Time.deltaTime * 2f);
			if (useColorAberration)
			{
				theVC.enabled = true;
			}
			thisAnime.Play("Camera Shake");
		}
	}

	private void DriverViewPanning()
	{
		stoppedPanning = false;
		thisT.localPosition = camPosOffset;
		driverCam.localPosition = initPos;
		// Unlike the chase pan, these are running totals fed by the raw xInput and yInput.
		xPan += theMP.xInput * Time.deltaTime * 10f;
		yPan += theMP.yInput * Time.deltaTime * 10f;
		// The vector is built before the clamps below, so the stored totals are bounded for the
		// next frame, while this frame's angles are limited by ClampAngle to ±20° pitch and ±60°
		// yaw.
		Vector3 vector = Vector3.zero + new Vector3(0f - yPan, xPan);
		if (xPan > 60f)
		{
			xPan = 60f;
		}
		if (xPan < -70f)
		{
			xPan = -70f;
		}
		if (yPan > 20f)
		{
			yPan = 20f;
		}
		if (yPan < -20f)
		{
			yPan = -20f;
		}
		vector.x = ClampAngle(vector.x, -20f, 20f);
		vector.y = ClampAngle(vector.y, -60f, 60f);
		driverCam.localEulerAngles = vector;
		// The camera's own rotation stays zero, so the whole look comes from driverCam.
		thisT.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Each switch sets stoppedPanning and clears the pan totals, so the new view starts by
	/// following. The camera goes under driverCam for the driver view and under panner otherwise.
	/// </summary>
	public void ChangeCamera()
	{
		if (currentCamera == AllCams.defaultCamera)
		{
			stoppedPanning = true;
			// Leaving the default view restores the panner to panningPoint's rotation, dropping
			// any chase pan.
			panner.eulerAngles = panningPoint.eulerAngles;
			xPan = 0f;
			yPan = 0f;
			currentCamera = AllCams.driverCamera;
			thisT.parent = driverCam;
		}
		else if (currentCamera == AllCams.driverCamera)
		{
			stoppedPanning = true;
			xPan = 0f;
			yPan = 0f;
			// Leaving the driver view turns driverCam forward again.
			driverCam.localEulerAngles = Vector3.zero;
			currentCamera = AllCams.closeCamera;
			thisT.parent = panner;
		}
		else if (currentCamera == AllCams.closeCamera)
		{
			stoppedPanning = true;
			xPan = 0f;
			yPan = 0f;
			currentCamera = AllCams.defaultCamera;
			thisT.parent = panner;
		}
	}

	/// <summary>
	/// Limits angle to [min, max] and returns it in 0–360 form, with bounds that may cross 0.
	/// Mathf.Repeat wraps all three inputs; each bound test folds values above 180 down by 180 and
	/// flips the comparison when only one side was folded. Example with min -20 and max 20: 30
	/// gives 20, 300 gives 340 (that is, -20), and 355 stays 355.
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
