/*
 * Turns this object around Y while the left mouse button is dragged. Each pixel moved left adds
 * one degree to the angle kept from the last release, which starts at 170.
 */
using UnityEngine;

public class Rotate_Char : MonoBehaviour
{
	private float initx, finalx;
	private float currentY;
	public string job;

	// Use this for initialization
	void Start ()
	{
		currentY 	 = 170f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			initx = Input.mousePosition.x;
		}
		if(Input.GetMouseButton(0))
		{
			// Both initx and currentY are held constant during a drag, so the angle follows the
			// total drag distance rather than adding up frame by frame.
			this.transform.eulerAngles = new Vector3(0, currentY + (initx - Input.mousePosition.x), 0);
		}
		if(Input.GetMouseButtonUp(0))
		{
			// Storing the angle at release lets the next drag continue from it; Unity reports it
			// normalized to 0–360.
			currentY = this.transform.eulerAngles.y;
		}
	}
}
