/*
 * Turns UI drag events into per-event pointer movement: each drag step stores the mouse travel
 * since the previous step, ending a drag zeroes xInput/yInput at once, and Update then eases
 * xVal/yVal back to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Fenlano_Pan : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
	public float xVal, yVal;
	[HideInInspector]
	public float xInput, yInput;

	private Vector2 initialPos = Vector2.zero;
	private Vector2 finalPos = Vector2.zero;
	private bool resettingVals = false;
	public bool touching = true;
	public float gravity = 1;

	public void OnBeginDrag(PointerEventData ped)
	{
		initialPos = Input.mousePosition;
		touching = true;
	}

	public void OnDrag(PointerEventData ped)
	{
		finalPos = Input.mousePosition;
		xVal = (finalPos.x - initialPos.x);
		yVal = (finalPos.y - initialPos.y);

		xInput = xVal;
		yInput = yVal;
		// Moving the start point makes each value a delta: mouse x at 100 then 104 gives xVal 4,
		// not a running total.
		initialPos = Input.mousePosition;
	}

	public void OnEndDrag(PointerEventData ped)
	{
		initialPos = Vector2.zero;
		finalPos = Vector2.zero;

		xInput = 0;
		yInput = 0;

		ResetVals();
		touching = false;
	}

	public void ResetVals()
	{
		resettingVals = true;
	}

	void Update()
	{
		if (resettingVals)
		{
			// Lerp alone stalls short of zero, so a value under 0.01 is set to zero and resetting
			// ends.
			if (xVal == 0 && yVal == 0)
				resettingVals = false;
			else
			{
				// Unscaled time keeps the decay running even when Time.timeScale is zero.
				xVal = Mathf.Lerp(xVal, 0, Time.unscaledDeltaTime * gravity);
				yVal = Mathf.Lerp(yVal, 0, Time.unscaledDeltaTime * gravity);
				if (Mathf.Abs(xVal) < 0.01f) xVal = 0;
				if (Mathf.Abs(yVal) < 0.01f) yVal = 0;
			}
			

		}

	}
}
