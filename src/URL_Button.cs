/*
 * Opens the url field with the platform URL handler when this UI element is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class URL_Button : MonoBehaviour, IPointerClickHandler {

	public string url;
	public void OnPointerClick (PointerEventData ped) {
		Application.OpenURL (url);
	}
}
