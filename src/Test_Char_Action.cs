/*
 * Holds animation routines that move, rotate and scale Target_A through short sway, shake, bounce,
 * jump and bump motions with iTween. Each coroutine starts one or more tweens, then waits with
 * WaitForSeconds before the next step, so the waits set the rhythm. Where a wait is shorter than a
 * tween's time, the next step begins before the previous tween ends. Position and rotation change
 * through relative MoveAdd and RotateAdd steps whose amounts sum to zero in every routine, while
 * ScaleTo sets absolute values that end at 1. A routine started from unit scale therefore finishes
 * at its starting pose. The coroutines only run when started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class Test_Char_Action : MonoBehaviour {

	//=================================================
	//	Variable
	//=================================================
	public GameObject Target_A, Target_B;

	//=================================================
	//	Main Methode
	//=================================================

	void Start () {
	
	}

	void Update () {

	}

	//===========================================
	//	Method
	//===========================================
	
	IEnumerator Swing () {
		
		// First sway step turns -2 degrees about z over 0.5 s while y stretches to 1.02; the 0.25
		// s wait is half the tween time, so the release to 1 starts mid-stretch.
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0, 0, -2), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.02f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.25f);
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.25f);

		// Swinging back +4 brings the net turn to +2; the following -3 and +1 steps return it to 0
		// as the swing dies down.
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0, 0, 4), "time", 0.6f, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.02f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.3f);
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.3f);

		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0, 0, -3), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.02f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.25f);
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.25f);

		// Last and smallest swing with only a 1.01 stretch; the step lengths run 0.5, 0.6, 0.5 and
		// 0.4 s as the motion settles.
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0, 0, 1), "time", 0.4f, "easetype", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.2f);
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.2f);
	}
	
	IEnumerator Sick () {
		// Squash to 0.98 over 0.84 s while the x shakes below run alongside it; the ScaleTo back
		// to 1 near the end releases it.
		iTween.ScaleTo (Target_A, iTween.Hash("y", 0.98f, "time", 0.84f, "easetype", iTween.EaseType.easeOutQuad));
		// Shake offsets alternate in sign so they cancel: the ±0.024 swings leave the object at
		// +0.012, and the tail -0.02, 0.016, -0.016, 0.012, -0.008, 0.008, -0.004 brings it back
		// to 0.
		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.012f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.024f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);

		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.024f, "time", 0.08f));
		yield return new WaitForSeconds (0.08f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.024f, "time", 0.08f));
		yield return new WaitForSeconds (0.08f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.024f, "time", 0.08f));
		yield return new WaitForSeconds (0.08f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.024f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);

		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.024f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.02f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.016f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.016f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.012f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);

		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.008f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", 0.008f, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		iTween.MoveAdd (Target_A, iTween.Hash ("x", -0.004f, "time", 0.1f));
		// The final wait of 0.2 s is twice the tween time, letting the last nudge finish before
		// the routine ends.
		yield return new WaitForSeconds (0.2f);
	}
	
	IEnumerator Laugh () {
		
		// Widening to 1.02 in x over 1.2 s runs under the whole bounce sequence and is undone by
		// the x ScaleTo at the end.
		iTween.ScaleTo (Target_A, iTween.Hash("x", 1.02f, "time", 1.2f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0,0,-0.05f), "time", 0.08f, "easetype", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.08f);
		
		// A slow +1 degree tilt; with the -0.05 before it and the -0.95 later, the net rotation is
		// zero.
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0,0,1), "time", 0.85f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("y", 0.99f, "time", 0.08f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.08f);

		// The y bounces shrink around 1, going 0.99, 1.02, 0.992, 1.012, 0.995, 1.008, then settle
		// to 1.
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.02f, "time", 0.04f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.04f);

		iTween.ScaleTo (Target_A, iTween.Hash("y", 0.992f, "time", 0.16f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.16f);

		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.012f, "time", 0.06f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.06f);

		iTween.ScaleTo (Target_A, iTween.Hash("y", 0.995f, "time", 0.16f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.16f);

		iTween.ScaleTo (Target_A, iTween.Hash("y", 1.008f, "time", 0.08f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.08f);
		
		iTween.ScaleTo (Target_A, iTween.Hash("y", 1, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		// Waiting 0.27 s, less than the 0.3 s tween, starts the tilt back before the y settle
		// completes.
		yield return new WaitForSeconds (0.27f);
		
		iTween.RotateAdd (Target_A, iTween.Hash ("amount", new Vector3 (0,0,-0.95f), "time", 0.4f, "easetype", iTween.EaseType.easeInOutQuad));
		
		yield return new WaitForSeconds (0.27f);
		iTween.ScaleTo (Target_A, iTween.Hash("x", 1, "time", 0.4f, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds (0.4f);
	}
	
	IEnumerator Jump () {
		// Anticipation: squash to (1.02, 0.98) and dip 0.02 down before the rise.
		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(1.02f,0.98f,1), "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
		iTween.MoveAdd (Target_A, iTween.Hash("y", -0.02f, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.1f);

		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(0.98f,1.02f,1), "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
		// Two 0.04 rises put the peak 0.06 above the start, which the 0.3 s fall of -0.06 cancels.
		iTween.MoveAdd (Target_A, iTween.Hash("y", 0.04f, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.1f);

		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(1f,1f,1), "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
		iTween.MoveAdd (Target_A, iTween.Hash("y", 0.04f, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.1f);

		iTween.MoveAdd (Target_A, iTween.Hash("y", -0.06f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.3f);
		yield return new WaitForSeconds (0);
	}

	IEnumerator Bump () {
		// Wind-up: squash over 0.3 s while pulling back 0.02 in x.
		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(1.02f,0.98f,1), "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
		iTween.MoveAdd (Target_A, iTween.Hash("x", -0.02f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.2f);

		// Lunge +0.42 in 0.1 s with an accelerating ease; the -0.4 recoil after it nets zero
		// together with the wind-up.
		iTween.MoveAdd (Target_A, iTween.Hash("x", 0.42f, "time", 0.1f, "easetype", iTween.EaseType.easeInQuart));
		yield return new WaitForSeconds (0.1f);

		iTween.MoveAdd (Target_A, iTween.Hash("x", -0.4f, "time", 0.4f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(0.98f,1.02f,1), "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds (0.1f);

		iTween.ScaleTo (Target_A, iTween.Hash("scale", new Vector3(1f,1f,1), "time", 0.1f, "easetype", iTween.EaseType.easeOutCubic));
		// The 0.3 s wait covers the rest of the 0.4 s recoil, of which 0.1 s has already passed,
		// so the routine ends as the recoil does.
		yield return new WaitForSeconds (0.3f);
	}
} //End Class
