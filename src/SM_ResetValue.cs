/*
 * Stops the object's iTween animations and puts its local position, rotation and scale back to the
 * inspector values when it is disabled. Each check flag turns on one of these steps independently.
 */
using UnityEngine;

public class SM_ResetValue : MonoBehaviour {
	
	public bool checkPosition;
	public bool checkRotation;
	public bool checkScale;
	public bool checkTween;

	public Vector3 positionValue;
	public Vector3 rotationValue;
	public Vector3 scaleValue;

	void OnDisable()
	{
		if(checkTween == true)
		{
			iTween.Stop(gameObject);
		}
		
		if(checkPosition == true)
		{
			transform.localPosition = positionValue;
		}
		if(checkRotation == true)
		{
			transform.localEulerAngles = rotationValue;
		}
		if(checkScale == true)
		{
			transform.localScale = scaleValue;
		}
	}
}
