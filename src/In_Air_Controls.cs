/*
 * Switches a car's rigidbody between ground and air handling on each physics step: while no wheel
 * collider touches the ground it raises drag and pushes the body down. On the first ground contact
 * since the last ResetAirTimer, it sets startAirTimer after a 1.5 second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class In_Air_Controls : MonoBehaviour
{
    private RCC_CarControllerV3 thisRCC;
    private Rigidbody thisRB;
    public bool grounded = true;
    public float downForce = 100;
    public float inAirDrag = 0.2f;
    public float inAirAngularDrag = 1;
    public bool startAirTimer;
    public bool enableControls;
    private bool turnedAirTimerOnce;

    // Start is called before the first frame update
    void Start()
    {
        thisRCC = GetComponent<RCC_CarControllerV3>();
        thisRB = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Any one of the four wheels touching counts as grounded.
        if(thisRCC.RearLeftWheelCollider.wheelCollider.isGrounded || thisRCC.RearRightWheelCollider.wheelCollider.isGrounded || thisRCC.FrontLeftWheelCollider.wheelCollider.isGrounded || thisRCC.FrontRightWheelCollider.wheelCollider.isGrounded)
        {
            grounded = true;
            if (!turnedAirTimerOnce)
            {
                turnedAirTimerOnce = true;
                StartCoroutine(StartAirTimerAfter(1.5f));
            }
        } else
        {
            grounded = false;
        }
        if (!grounded)
        {
            thisRB.drag = inAirDrag;
            thisRB.angularDrag = inAirAngularDrag;
            // With the default downForce of 100 and a 0.02 s fixed step, this is a downward
            // impulse of 30 on each step.
            thisRB.AddForce(-Vector3.up * downForce * 15 * Time.fixedDeltaTime, ForceMode.Impulse);
        }
        else
        {
            thisRB.drag = 0.05f;
            thisRB.angularDrag = 0.1f;
        }
    }
    IEnumerator StartAirTimerAfter(float f)
    {
        yield return new WaitForSeconds(f);
        startAirTimer = true;
    }
    public void ResetAirTimer()
    {
        startAirTimer = false;
        turnedAirTimerOnce = false;
    }
}
