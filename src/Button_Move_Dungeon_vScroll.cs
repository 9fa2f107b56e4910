/*
 * Shows, hides and drives an arrow that scrolls the vertical dungeon list while it is held down.
 * Start hides the down arrow. Update shows the arrow again when the controller reports dragging,
 * or reports that the list is no longer at its end. While the arrow is pressed, Update scrolls the
 * list every frame.
 */
using UnityEngine;

public class Button_Move_Dungeon_vScroll : MonoBehaviour {

    public int way = 0;
    private bool checkend;
    private bool isClick;
    private bool isPress;
    private bool isHide;
    // Dungeon_vScroll_Controller
    private Dungeon_vScroll_Controller scroll;

    // 建立Button 的立即狀態
    void Start () {
        scroll = transform.parent.Find("Scroll_Panel").GetComponent<Dungeon_vScroll_Controller>();
        // A positive way marks the down arrow, which starts invisible. TweenAlpha with a duration
        // of 0 sets the alpha at once.
        if (way > 0) //下方 Arrow
        {
            TweenAlpha.Begin(this.gameObject, 0, 0);
            isHide = true;
            isClick = true;
        }
    }

    void Update()
    {
        if (!scroll.GET_CheckEndDungeon() && isClick)
        {
            TweenAlpha.Begin(this.gameObject, 0, 1);
            isClick = false;
        }

        if (scroll.GET_CheckDrag() && isHide)
        {
            TweenAlpha.Begin(this.gameObject, 0, 1);
            isHide = false;
        }

        if (isPress)
        {
            // Setting isClick again lets the arrow reappear later, once the controller reports the
            // list is no longer at its end.
            isClick = true;
            if (scroll == null)
            {
                scroll = transform.parent.Find("Scroll_Panel").GetComponent<Dungeon_vScroll_Controller>();
            }
            HideArrow();
        }
    }

    // 當該物件按下後
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            isPress = true;
        }
        else
        {
            isPress = false;
            // On release, control passes back to the controller's UpdateScroll after the
            // continuous move.
            scroll.UpdateScroll();
        }
    }

    void HideArrow()
    {
        // A true result from MoveScrollContinually hides this arrow; a false result keeps it
        // shown.
        checkend = scroll.MoveScrollContinually(way);
        if (checkend)
        {
            TweenAlpha.Begin(this.gameObject, 0, 0);
            isHide = true;
        }
        else
        {
            TweenAlpha.Begin(this.gameObject, 0, 1);
            isHide = false;
        }
    }
}
