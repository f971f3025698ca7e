using UnityEngine.Events;

/// <summary>
/// Carries three floats. Serializable so its listeners can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class HSVChangedEvent : UnityEvent<float, float, float> { }
