using UnityEngine.Events;

/// <summary>
/// Carries three floats. Without Serializable, Unity will not show fields of this type in the
/// Inspector.
/// </summary>
public class HSVChangedEvent : UnityEvent<float, float, float> { }
