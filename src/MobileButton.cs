/*
 * Ramps a held on-screen button into a smoothed axis value: Update moves input toward the
 * direction while pressed and back on release, clamped to 0..1 for direction 1 and -1..0
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float input;
    private bool pressing;
    public float sensitivity = 3f;
    [Range(-1, 1)]
    public int direction = 1;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressing = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pressing = false;
    }

    void Update()
    {
        if (pressing)
        {
            // With sensitivity 3, a full ramp from 0 to 1 takes about a third of a second.
            input += (Time.deltaTime * sensitivity) * direction;
        }
        else
        {
            input -= (Time.deltaTime * sensitivity) * direction;
        }
        if (direction == 1)
        {
            if (input < 0) input = 0;
            if (input > 1) input = 1;
        }
        else
        {
            if (input > 0) input = 0;
            if (input < -1) input = -1;
        }
    }
}
