/*
 * A serializable UnityEvent carrying one Color, so listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class ColorChangedEvent : UnityEvent<UnityEngine.Color> { }
