/*
 * Plays a staged rank reveal on one badge. The header and badge fade in, an effect spawns, and the
 * badge shakes and grows. The sprite is then swapped and the rank name pops in, and finally the
 * continue prompt appears. CloseInterface fades the panel out only once isFinish has been set at
 * the end of that sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVP_RankChange_Controller : MonoBehaviour
{
	public UISprite Badge;
	public UILabel RankLabel;
	public GameObject Header;
	public GameObject RankName;
	public GameObject Continue;
	public GameObject Effect;
	bool isFinish;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	IEnumerator ShowRank()
	{
		TweenAlpha.Begin(Header, 0.3f, 1);
		TweenAlpha.Begin(Badge.gameObject, 0.3f, 1);

		yield return new WaitForSeconds(1.5f);
		Instantiate(Effect, Badge.transform.position, Quaternion.identity);
		iTween.ShakePosition(Badge.gameObject, new Vector3(0.11f, 0.11f, 1), 1.6f);
		TweenScale.Begin(Badge.gameObject, 1.6f, new Vector3(2, 2, 1));

		// Waits 1.61 s, just past the 1.6 s shake and scale, so the sprite swap happens after both
		// tweens end.
		yield return new WaitForSeconds(1.61f);
		Badge.spriteName = "PVP_badge_Bronze_tier_2";
		iTween.ScaleTo(Badge.gameObject, iTween.Hash("time", 0.15f, "scale", new Vector3(2.5f, 2.5f, 1), "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(RankName, iTween.Hash("time", 0.15f, "scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeOutBack));

		yield return new WaitForSeconds(1f);
		TweenScale.Begin(Continue, 0.1f, new Vector3(1, 1, 1));
		isFinish = true;
	}

	public void CloseInterface()
	{
		if (isFinish)
		TweenAlpha.Begin(this.gameObject, 0.2f, 0);
	}
}
