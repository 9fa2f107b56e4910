/*
 * Scrolls a vertical list continuously while an arrow is held, moving the SpringPanel target by
 * way × deltaTime × SPEED on each call and stopping at either end. Update caches each frame
 * whether a drag has started, so callers can read it through GET_CheckDrag without querying the
 * scroll view.
 */
using UnityEngine;

public class Dungeon_vScroll_Controller : MonoBehaviour {
	private SpringPanel spring;
	private UIScrollView scroll;
	private int childnumber1;
	private bool checkend1;
	private int SPEED = 1;
	private bool checkDrag;

	void Start(){
		spring = GetComponent <SpringPanel>();
		scroll = GetComponent<UIScrollView> ();
		childnumber1 = transform.Find ("UIGrid").childCount-1;
		checkend1 = true;
	}
	void Update(){
		checkDrag = scroll.GET_DragStart ();
	}

	public bool MoveScrollContinually(int way){
		checkend1 = false;
		if(scroll == null){
			scroll = GetComponent<UIScrollView> ();
		}
		if (spring == null) {
			spring = GetComponent <SpringPanel>();
		}
		float Move_Position = way * Time.deltaTime * SPEED;
		// The bounds are -21 at the top and childnumber1 * 80 at the bottom. Past either bound the
		// step is dropped, the target is parked just inside that bound, and true is returned to
		// report the end.
		if (this.transform.localPosition.y + Move_Position < -21) {
			Move_Position = 0;
			checkend1 = true;
			spring.target.y = 1;
		} else if (this.transform.localPosition.y + Move_Position > childnumber1 * 80) {
			Move_Position = 0;
			checkend1 = true;
			spring.target.y = childnumber1 * 80-1;
		} else {
			spring.target.y = this.transform.localPosition.y + Move_Position;
		}

		scroll.ArrowScroll (Move_Position);

		return checkend1;
	}

	public bool GET_CheckDrag(){
		return checkDrag;
	}

	public bool GET_CheckEndDungeon(){
		return checkend1;
	}

	public void UpdateScroll() {
		spring.enabled = true;
	}
}
