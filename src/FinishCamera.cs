using UnityEngine;

/// <summary>
/// The finish view. At a finish it is left in place and watches the car go by; Attach puts it back
/// with the car, switched off.
/// </summary>
public class FinishCamera : MonoBehaviour
{
    Camera thisC;
    Vector3 offset;
    Transform car;
    bool detached;

    void Awake()
    {
        thisC = GetComponent<Camera>();
        offset = transform.localPosition;
    }

    void Start()
    {
        Attach();
    }

    public void Attach()
    {
        car = FindObjectOfType<Car_Selection>().currentCar.transform;
        transform.SetParent(car, false);
        transform.localPosition = offset;
        transform.localRotation = Quaternion.identity;
        thisC.enabled = false;
        detached = false;
    }

    public void Detach_ParkourMode()
    {
        Detach();
    }

    public void Detach_CheckpointMode()
    {
        Detach();
    }

    void Detach()
    {
        transform.SetParent(null);
        thisC.enabled = true;
        detached = true;
    }

    void LateUpdate()
    {
        if (detached)
        {
            transform.LookAt(car);
        }
    }
}
