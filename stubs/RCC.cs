// Stand-in for the car controller asset (RCC_CarControllerV3, RCC_WheelCollider), written for this
// project from the scripts' calls: a plain car. W and S give gas and brake, A and D steer, Space is
// the handbrake and N boosts with nitro. Speed in km/h climbs with engineTorque up to maxspeed and
// falls with brakeTorque; the car moves along its forward through its rigidbody. theCR is the game's
// own field for the car's Checkpoint_Resetter, set by the scene.
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour
{
    public WheelCollider wheelCollider;
    public Transform wheelModel;
    public float camber;

    void Awake()
    {
        if (wheelCollider == null) wheelCollider = GetComponent<WheelCollider>();
    }

    /// <summary>Tilts the wheel model by its camber.</summary>
    public void WheelAlign()
    {
        if (wheelModel != null) wheelModel.localEulerAngles = new Vector3(0, 0, camber);
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public delegate void onRCCPlayerCollision(RCC_CarControllerV3 RCC, Collision collision);
    public static event onRCCPlayerCollision OnRCCPlayerCollision;

    public bool canControl = true;
    public RCC_WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;
    public GameObject chassis;
    public Checkpoint_Resetter theCR;

    public float engineTorque = 20000f;
    public float brakeTorque = 3000f;
    public float maxspeed = 220f;
    public float maxEngineRPM = 7000f;
    public float engineRPM, rawEngineRPM;
    public float speed;
    public int currentGear;
    public bool NGear;
    public float gasInput, brakeInput, steerInput, handbrakeInput;
    public float boostInput = 1f;
    public float _boostInput => boostInput;
    public float NoS = 100f;
    public float maxNOS = 100f;
    public bool driftingNow;
    public bool repairNow;
    public float steerAngle = 60f;

    const int gears = 6;
    bool reversing;
    Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        NoS = maxNOS;
    }

    /// <summary>Refreshes what follows from torque and top speed.</summary>
    public void SetTorqueCurves()
    {
        NoS = Mathf.Min(NoS, maxNOS);
        if (speed > maxspeed) speed = maxspeed;
    }

    public void GearShiftUp()
    {
        if (currentGear < gears) currentGear++;
    }

    bool Grounded => FrontLeftWheelCollider.wheelCollider.isGrounded || FrontRightWheelCollider.wheelCollider.isGrounded
        || RearLeftWheelCollider.wheelCollider.isGrounded || RearRightWheelCollider.wheelCollider.isGrounded;

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        if (canControl)
        {
            gasInput = Input.GetKey(KeyCode.W) ? 1 : 0;
            brakeInput = Input.GetKey(KeyCode.S) ? 1 : 0;
            steerInput = Input.GetKey(KeyCode.D) ? 1 : Input.GetKey(KeyCode.A) ? -1 : 0;
            handbrakeInput = Input.GetKey(KeyCode.Space) ? 1 : 0;
            boostInput = Input.GetKey(KeyCode.N) && NoS > 0 ? 2.5f : 1f;
        }
        if (repairNow)
        {
            Debug.Log("Repaired " + name);
            repairNow = false;
        }
        if (boostInput > 1f) NoS = Mathf.Max(0, NoS - 20f * dt);
        else NoS = Mathf.Min(maxNOS, NoS + 2f * dt);

        // speed follows the body: a reset, a crash or a kinematic moment stops the car
        if (rb != null) speed = rb.isKinematic ? 0 : Vector3.Dot(rb.velocity, transform.forward) * 3.6f;
        bool grounded = Grounded;
        if (grounded && !NGear)
        {
            float accel = engineTorque / 1000f * (boostInput > 1f ? 1.5f : 1f);
            float brake = brakeTorque / 100f;
            if (gasInput > 0 && !reversing) speed = Mathf.Min(maxspeed, speed + accel * gasInput * dt);
            else if (gasInput > 0) { speed = Mathf.MoveTowards(speed, 0, brake * dt); if (speed >= 0) reversing = false; }
            if (brakeInput > 0)
            {
                if (speed > 0.5f && !reversing) speed = Mathf.Max(0, speed - brake * brakeInput * dt);
                else { reversing = true; speed = Mathf.Max(-30f, speed - accel * 0.5f * dt); }
            }
            if (gasInput == 0 && brakeInput == 0) speed = Mathf.MoveTowards(speed, 0, 5f * dt);
            if (handbrakeInput > 0) speed = Mathf.MoveTowards(speed, 0, 10f * dt);
            if (speed > 5f || speed < -5f)
                transform.rotation = Quaternion.Euler(0, steerInput * steerAngle * dt * Mathf.Clamp01(Mathf.Abs(speed) / 30f) * (speed < 0 ? -1 : 1), 0) * transform.rotation;
        }
        else if (NGear) speed = Mathf.MoveTowards(speed, 0, 5f * dt);
        driftingNow = grounded && speed > 20f && (handbrakeInput > 0 || (Mathf.Abs(steerInput) == 1f && speed > 60f));

        if (NGear) currentGear = 0;
        else if (reversing && speed <= 0) currentGear = -1;
        else if (speed < 1f) currentGear = 0;
        else currentGear = Mathf.Clamp(1 + (int)(speed / (maxspeed / gears)), 1, gears);
        float perGear = maxspeed / gears;
        engineRPM = currentGear <= 0 ? 800f + Mathf.Abs(speed) * 20f : 1000f + (speed - perGear * (currentGear - 1)) / perGear * (maxEngineRPM - 1000f);
        rawEngineRPM = engineRPM;

        if (rb != null && !rb.isKinematic && grounded)
        {
            Vector3 v = transform.forward * (speed / 3.6f);
            rb.velocity = new Vector3(v.x, rb.velocity.y, v.z);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (rb != null) rb.velocity = Vector3.zero;
        OnRCCPlayerCollision?.Invoke(this, collision);
    }
}
