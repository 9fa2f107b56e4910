/*
 * Moves a horizontally paged panel one page at a time by shifting the SpringPanel target in steps
 * of 400 units. It keeps the index of the one enabled child collider in step with the page, and
 * fades the left or right arrow out when that end is reached. SetChild must run after the grid is
 * filled and before any move, because it counts the pages and collects the colliders. While a
 * tutorial is active, the arrows are hidden and moves are ignored.
 */
using UnityEngine;

public class Dungeon_Scroll_Controller : MonoBehaviour {
	public Button_Move_Dungeon_Scroll L_Arrow;
	public Button_Move_Dungeon_Scroll R_Arrow;

	private TutorialController tutorialController;
	private SpringPanel spring;
	public int childnumber1;
	public int currentchild;
	private BoxCollider[] childList;

	void Start(){
		tutorialController = GameObject.Find ("Game_System_Manager").GetComponent<TutorialController> ();
		spring = GetComponent <SpringPanel>();
	}

	public void SetChild(){
		// childnumber1 is the index of the last page: a grid with 3 children gives 2.
		childnumber1 = transform.Find ("UIGrid").childCount-1;
		currentchild = 0;
		childList = GetComponentsInChildren<BoxCollider>();
		if(tutorialController.isActiveTutorial){
			R_Arrow.gameObject.SetActive(false);
			L_Arrow.gameObject.SetActive(false);
		}
	}
	
	public void MoveScrollImmediately(int way) {
		if (tutorialController == null) {
			tutorialController = GameObject.Find ("Game_System_Manager").GetComponent<TutorialController> ();
		}
		if (tutorialController.isActiveTutorial) {
			return;
		}
		childList [currentchild].enabled = false;
		// way is subtracted from the index but multiplied into the x target, so way = -1 moves the
		// index one page on and the target 400 units left.
		currentchild -= way;
		childList [currentchild].enabled = true;
		TweenAlpha.Begin (L_Arrow.gameObject, 0f, 1f);
		TweenAlpha.Begin (R_Arrow.gameObject, 0f, 1f);
		if(spring == null){
			spring = GetComponent <SpringPanel>();
		}
		float new_target_posx = spring.target.x + way * 400;
		// The target is clamped to the range childnumber1 * -400 to 0. With 3 pages, the last page
		// sits at -800 and the right arrow fades out there.
		if (new_target_posx >= 0) {
			new_target_posx = 0;
			TweenAlpha.Begin (L_Arrow.gameObject, 0f, 0f);
			TweenAlpha.Begin (R_Arrow.gameObject, 0f, 1f);
		} else if (new_target_posx <= childnumber1 * -400) {
			new_target_posx = childnumber1 * -400;
			TweenAlpha.Begin (R_Arrow.gameObject, 0f, 0f);
			TweenAlpha.Begin (L_Arrow.gameObject, 0f, 1f);
		}
		spring.target.x = new_target_posx;
		spring.enabled = true;
	}

	public bool GetCheckScrollMove(){
		// True once the panel is within 50 units of its target.
		return Mathf.Abs(spring.target.x - this.transform.localPosition.x)<=50;
	}

	public void UpdateArrow() {
		TweenAlpha.Begin (L_Arrow.gameObject, 0f, 1f);
		TweenAlpha.Begin (R_Arrow.gameObject, 0f, 1f);
		if (spring.target.x >= 0) {
			TweenAlpha.Begin (L_Arrow.gameObject, 0f, 0f);
			TweenAlpha.Begin (R_Arrow.gameObject, 0f, 1f);
		}
		if (spring.target.x <= childnumber1 * -400) {
			TweenAlpha.Begin (R_Arrow.gameObject, 0f, 0f);
			TweenAlpha.Begin (L_Arrow.gameObject, 0f, 1f);
		}
	}

}
