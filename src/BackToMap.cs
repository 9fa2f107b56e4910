/*
 * On click, slides the dungeon icon aside and fades it, moves the parent panel off to the right
 * and lifts the header. When the header's lift ends, iTween calls backToMap on this object, which
 * disables the parent collider, refreshes the scroll controller's arrows and fades the header back
 * in as the stage-selection title. Start must run first so that multiplier and Header are set.
 */
using UnityEngine;

public class BackToMap : MonoBehaviour {

	public UIPanel Panel;
	public GameObject stageParticle;
	public UILabel DungeonPic;

	float multiplier;
	UILabel Header;
	

	void Start ()
	{
		// Converts layout units into world units, so 120 becomes 0.375.
		multiplier = 0.003125f;
		Header = GameObject.Find("Header").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{

	
	}

	void OnClick ()
	{
		iTween.MoveTo(GameObject.Find("Dungeon_Icon"), iTween.Hash("position",new Vector3(-700f*multiplier,-30f*multiplier,0f), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		TweenAlpha.Begin(GameObject.Find("Dungeon_Icon"), 0.3f, 0f);
		TweenPosition.Begin (transform.parent.gameObject, 1f, new Vector3(900f,-20f,0f));

		iTween.MoveBy(GameObject.Find("Header"), iTween.Hash ("y",120f*multiplier,"time", 0.5f,"easetype",iTween.EaseType.easeInQuad, "oncompletetarget", this.gameObject, "oncomplete","backToMap"));
		
		// The 1 second delay lets the 0.5 second lift finish before the header comes back down.
		iTween.MoveBy(GameObject.Find("Header"), iTween.Hash ("y",-120f*multiplier,"time", 0.5f,"delay",1 ,"easetype",iTween.EaseType.easeOutQuad));		
		TweenAlpha.Begin(GameObject.Find("Header"), 0.5f, 0f);
	}
	
	void backToMap()
	{
		transform.parent.GetComponent<Collider>().enabled = false;
		
		GameObject.Find("DungeonSelectPanel").GetComponent<Dungeon_Scroll_Controller>().UpdateArrow();
		TweenAlpha.Begin(GameObject.Find("Header"), 0.5f, 1f);
		
		Header.text = "Select Stage";
		TweenAlpha.Begin(GameObject.Find("DungeonSelectPanel"), 0.3f, 1f);
	}

}
