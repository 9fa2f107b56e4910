/*
 * Plays a one-shot offering animation, with a large sprite and two hand sprites. Start launches
 * two independent coroutines that run side by side: one for the left hand and one for the right.
 * Each coroutine steps its hand through timed iTween move, rotate and scale calls, then starts
 * Hand_Animation to swap the hand's sprite frames. The right hand's frames start 0.6 s later, so
 * the two hands are out of phase. The left coroutine also scales and fades God and ends the scene
 * by dimming all three sprites.
 */
using UnityEngine;
using System.Collections;

public class Offering_sprite_control : MonoBehaviour {
    /// <summary>
    /// Public sprite references used by both coroutines without null checks. God is only scaled and
    /// faded, while each hand gets frame swaps plus move, rotate and scale tweens.
    /// </summary>
    public UISprite God, L_hand, R_hand;

    /// <summary>
    /// Delay in seconds between ordinary frames in Hand_Animation; the holds at frames 8 and 2 use
    /// a fixed 0.15 s instead.
    /// </summary>
    private float stime;
	// Use this for initialization
	void Start () {
        // Assigned before the coroutines start, because Hand_Animation reads it. With 0.05, one
        // pass of Hand_Animation lasts 21 × 0.05 + 3 × 0.15 = 1.5 s.
        stime = 0.05f;
        // Both coroutines start in the same frame, and each one's timing comes only from its own
        // waits.
        StartCoroutine(Control_Animation_L_hand());
        StartCoroutine(Control_Animation_R_hand());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Runs offering_hand_2 up to 8, back to 2, up to 8 and back to 2, ending on frame 2 with no
    /// final wait. Both hands use it, passing their own sprite, so the frame state is per sprite
    /// rather than shared.
    /// </summary>
    private IEnumerator Hand_Animation(UISprite handsprite)
    {
        handsprite.spriteName = "offering_hand_2";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_3";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_4";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_5";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_6";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_7";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_8";
        // Longer hold at the top frame; the same 0.15 s hold is used at frame 2 between the two
        // passes.
        yield return new WaitForSeconds(0.15f);
        handsprite.spriteName = "offering_hand_7";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_6";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_5";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_4";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_3";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_2";
        yield return new WaitForSeconds(0.15f);
        handsprite.spriteName = "offering_hand_3";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_4";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_5";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_6";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_7";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_8";
        yield return new WaitForSeconds(0.15f);
        handsprite.spriteName = "offering_hand_7";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_6";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_5";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_4";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_3";
        yield return new WaitForSeconds(stime);
        handsprite.spriteName = "offering_hand_2";
    }

    /// <summary>
    /// Times below are measured from Start. God's scale and fade begin at t = 0, the left hand's
    /// motion at t = 0.5, and the closing fade at about t = 3.13.
    /// </summary>
    private IEnumerator Control_Animation_L_hand()
    {
        // Grows God to 0.56 local scale over 3.6 s while fading it to full alpha over 1.5 s.
        iTween.ScaleTo(God.gameObject, iTween.Hash("scale", new Vector3(0.56f, 0.56f, 1f), "time", 3.6f, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        TweenAlpha.Begin(God.gameObject, 1.5f, 1f);

        yield return new WaitForSeconds(0.5f);
        // Frame swapping runs from t = 0.5 to about t = 2.0. The scale tween after it uses -0.7 on
        // x, mirroring this hand against the right hand's 0.7.
        StartCoroutine(Hand_Animation(L_hand));

        //旋轉與放大
        iTween.ScaleTo(L_hand.gameObject, iTween.Hash("scale", new Vector3(-0.7f, 0.7f, 0.7f), "time", 2.8f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        iTween.MoveTo(L_hand.gameObject, iTween.Hash("position", new Vector3(0, 150f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));
        iTween.RotateTo(L_hand.gameObject, iTween.Hash("rotation", new Vector3(0, 0f, -90f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        
        // Now t = 1.05; the 0.47 s move and 0.3 s rotation above have finished.
        yield return new WaitForSeconds(0.55f);

        //平移
        iTween.MoveTo(L_hand.gameObject, iTween.Hash("position", new Vector3(-180f, -20f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        // Small offset so the rotation starts just after the move, at t = 1.15.
        yield return new WaitForSeconds(0.1f);
        //旋轉
        iTween.RotateTo(L_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, 20), "time", 0.26f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));

        // The rotation has just finished; now t = 1.41.
        yield return new WaitForSeconds(0.26f);

        //平移
        iTween.MoveTo(L_hand.gameObject, iTween.Hash("position", new Vector3(-100f, 99f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));
        //旋轉
        iTween.RotateTo(L_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, -45f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));

        // Now t = 1.93, when the slower closing move starts.
        yield return new WaitForSeconds(0.52f);

        iTween.MoveTo(L_hand.gameObject, iTween.Hash("position", new Vector3(-160f, -80f, 0), "time", 1.5f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        // Now t = 2.03; this final 1.4 s rotation runs until about t = 3.43.
        yield return new WaitForSeconds(0.1f);
        iTween.RotateTo(L_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, 45f), "time", 1.4f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "islocal", true));

        // Waits until t = 3.13, so the fade below overlaps the end of the last move and rotation.
        yield return new WaitForSeconds(1.1f);

        // Fades all three sprites to alpha 0.3 over 0.9 s. This includes R_hand, because
        // Control_Animation_R_hand has no fade of its own.
        TweenAlpha.Begin(God.gameObject, 0.9f, 0.3f);
        TweenAlpha.Begin(L_hand.gameObject, 0.9f, 0.3f);
        TweenAlpha.Begin(R_hand.gameObject, 0.9f, 0.3f);
    }

    /// <summary>
    /// Follows the same move/rotate pattern as the left hand, with mirrored x positions and
    /// rotation signs. Its frames start at t = 1.1, not t = 0.5.
    /// </summary>
    private IEnumerator Control_Animation_R_hand()
    {
        yield return new WaitForSeconds(0.5f);
        //旋轉與放大
        iTween.ScaleTo(R_hand.gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 2.8f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        // Now t = 1.1, while the 2.8 s scale tween is still running.
        yield return new WaitForSeconds(0.6f);
        // Frames run from t = 1.1 to about t = 2.6, 0.6 s behind the left hand.
        StartCoroutine(Hand_Animation(R_hand));
        //平移
        iTween.MoveTo(R_hand.gameObject, iTween.Hash("position", new Vector3(90, 220f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));
        //旋轉
        iTween.RotateTo(R_hand.gameObject, iTween.Hash("rotation", new Vector3(0, 0f, 50f), "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));

        // Now t = 1.65.
        yield return new WaitForSeconds(0.55f);

        //平移
        iTween.MoveTo(R_hand.gameObject, iTween.Hash("position", new Vector3(190f, -50f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        yield return new WaitForSeconds(0.1f);
        //旋轉
        iTween.RotateTo(R_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, -30), "time", 0.26f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));

        // Now t = 2.01.
        yield return new WaitForSeconds(0.26f);

        //平移
        iTween.MoveTo(R_hand.gameObject, iTween.Hash("position", new Vector3(140f, 110f, 0), "time", 0.47f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));
        //旋轉
        iTween.RotateTo(R_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, 35f), "time", 0.30f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));

        // Now t = 2.53.
        yield return new WaitForSeconds(0.52f);
        // Uses 0.85 s where the left hand uses 1.5 s; the 0.75 s rotation from t = 2.63 ends near
        // t = 3.38, after the left coroutine's fade has begun.
        iTween.MoveTo(R_hand.gameObject, iTween.Hash("position", new Vector3(160f, -80f, 0), "time", 0.85f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.none, "islocal", true));
        yield return new WaitForSeconds(0.1f);
        iTween.RotateTo(R_hand.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, -45f), "time", 0.75f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "islocal", true));
    }
}
