/*
 * Handles a click that moves the dungeon selection panel sideways at once, with the direction set
 * by the way field.
 */
using UnityEngine;

public class Button_Move_Dungeon_Scroll : MonoBehaviour {
    // 右方的按鈕，用來使副本作橫向移動
    public int way = 0;
    // Dungeon_Scroll_Controller
    private Dungeon_Scroll_Controller scroll;
    
    void Start()
    {
        scroll = GameObject.Find("DungeonSelectPanel").GetComponent<Dungeon_Scroll_Controller>();
    }

    // 在此 GameObject 被 Click 之後
    void OnClick()
    {
        // Repeats the Start lookup when scroll is still null, so the click can still reach the
        // panel.
        if(scroll==null)
        {
            scroll = GameObject.Find("DungeonSelectPanel").GetComponent<Dungeon_Scroll_Controller>();
        }

        scroll.MoveScrollImmediately(way);
    }
}
