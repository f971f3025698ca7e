/*
 * Copies a picker's color onto the Image on the same object. It subscribes in Awake and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorImage : MonoBehaviour
{
	public ColorPicker picker;

	private Image image;

	void Awake()
	{
		image = GetComponent<Image>();
		// The picker must be assigned before Awake runs, because it is dereferenced here.
		picker.onValueChanged.AddListener(ColorChanged);
	}
	void OnDestroy()
	{
		picker.onValueChanged.RemoveListener(ColorChanged);
	}

	void ColorChanged(Color newColor)
	{
		image.color = newColor;
	}
}
