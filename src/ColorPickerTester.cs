/*
 * Keeps a renderer's material color and the public Color field matched to a picker's value.
 */
using UnityEngine;

public class ColorPickerTester : MonoBehaviour
{

    public Renderer renderer;
    public ColorPicker picker;
    public Color Color = Color.red;
    
    
    void Start()
    {
        picker.onValueChanged.AddListener(color =>
        {
            renderer.material.color = color;
            Color = color;
        });

        // The material first shows the picker's color, and then the Color field is pushed into the
        // picker.
        renderer.material.color = picker.CurrentColor;
        picker.CurrentColor = Color;
    }

    void Update()
    {

    }
}
