/*
 * Shows one of four panels by button name. select_panel first hides all four, then shows the panel
 * that matches the name. A name that matches none leaves all four hidden.
 */
using UnityEngine;

public class CollabEventUIController : MonoBehaviour 
{
	public GameObject stage_Panel;
	public GameObject draw_Panel;
	public GameObject collection_Panel;
	public GameObject trade_Panel;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void select_panel(string buttonName)
	{
		// A zero duration makes each alpha change take effect at once, so hiding completes before
		// the chosen panel is shown.
		TweenAlpha.Begin(stage_Panel,0.0f,0.0f);
		TweenAlpha.Begin(draw_Panel,0.0f,0.0f);
		TweenAlpha.Begin(collection_Panel,0.0f,0.0f);
		TweenAlpha.Begin(trade_Panel,0.0f,0.0f);

		if(buttonName=="Button_Stage")
		{
			TweenAlpha.Begin(stage_Panel,0.0f,1.0f);
		}
		else if(buttonName=="Button_Draw")
		{
			TweenAlpha.Begin(draw_Panel,0.0f,1.0f);
		}
		else if(buttonName=="Button_Collection")
		{
			TweenAlpha.Begin(collection_Panel,0.0f,1.0f);
		}
		else if(buttonName=="Button_Trade")
		{
			TweenAlpha.Begin(trade_Panel,0.0f,1.0f);
		}
	}


}
