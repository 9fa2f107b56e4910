/*
 * Pans the camera by dragging: OnPress records the pointer, and each OnDrag adds the pointer
 * movement since the last event to the camera's local x and y, then moves the start point forward.
 */
using UnityEngine;

public class Dungeon_Camera_Controller : MonoBehaviour {
	private Vector3 startPoint, currentPoint;
	private Camera currentCamera;
	// Use this for initialization
	void Start () {
		currentCamera = GameObject.Find("Camera").GetComponent<Camera>();
	}
	
	void OnPress (bool isDown) {
		if (isDown) {
			startPoint = Input.mousePosition;
		}
	}
	
	void OnDrag () {
		currentPoint = Input.mousePosition - startPoint;
		startPoint = Input.mousePosition;
		
		currentCamera.transform.localPosition = new Vector3(currentCamera.transform.localPosition.x + currentPoint.x, 
			currentCamera.transform.localPosition.y + currentPoint.y, currentCamera.transform.localPosition.z);
	}
}
