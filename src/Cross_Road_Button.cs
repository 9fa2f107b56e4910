/*
 * Direction button that forwards one click to its Cross_Road_Control, using the shared isClick
 * flag to block repeats.
 */
using UnityEngine;

public class Cross_Road_Button : MonoBehaviour {
	public Cross_Road_Control cr_control;
	public int id;        
	public string direction;

	void OnClick () {
		ChooseWay();
	}
	
	public void ChooseWay () {
		if (!cr_control.isClick) {
			cr_control.isClick = true;
			cr_control.ChooseDirection(id, direction);
		}
	}
}
