/*
 * Starts an endless local ping-pong motion with iTween when the object starts. It moves along x, y
 * or both, by the offsets x and y, over t seconds per leg.
 */
using UnityEngine;

public class Button_Moving : MonoBehaviour
{

    public bool movX, movY;
    public float x, y, t;

    void Start()
    {
        if (movX)
        {
            iTween.MoveBy(this.gameObject, iTween.Hash(
            "x" , x,
            "time", t,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad,
            "islocal", true
            ));
        }

        if (movY)
        {
            // With both flags set, two separate MoveBy tweens run at the same time, one for each
            // axis.
            iTween.MoveBy(this.gameObject, iTween.Hash(
            "y", y,
            "time", t,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad,
            "islocal", true
            ));
        }
    }

    void Moving_X()
    {
        
    }

    void Moving_Y()
    {

    }
}
