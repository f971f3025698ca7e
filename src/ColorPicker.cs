using UnityEngine;

/// <summary>
/// The HSV colour picker; setting a new colour raises onValueChanged.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    Color currentColor = Color.white;

    public Color CurrentColor
    {
        get { return currentColor; }
        set
        {
            if (currentColor == value)
            {
                return;
            }
            currentColor = value;
            onValueChanged.Invoke(currentColor);
        }
    }
}
