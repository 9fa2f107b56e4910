/*
 * On click, starts the Pivot_compass Clock_Random spinner unless spinning, using local start for
 * CLIENT or empty GAME_MODE, otherwise server start.
 */
using UnityEngine;

public class GO_Button : MonoBehaviour {
	private Clock_Random clock;

	void Start () {
		clock = (Clock_Random)GameObject.Find ("Pivot_compass").GetComponent("Clock_Random");
	}

	void OnClick()
	{
		StartClock ();
	}

	public void StartClock()
	{
		if (!clock.isSpin) {
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				clock.Start_Clock ();
			}
			else {
				clock.Start_Clock_Server ();
			}
		}
	}

	public bool GetIsShowClock()
	{
		return clock.isShowClock;
	}
}
