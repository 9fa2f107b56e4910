/*
 * Shows a stage-title banner for the current dungeon. It looks up the dungeon by id, turns the
 * stage and substage ids into a stage number and an area letter, and writes them to a main label
 * pair and a second "option" label pair. It then plays a timed open, show and close animation.
 * Start must run first, because it caches the DungeonManager and the analytics manager that both
 * setup methods read. Init_Label_setup runs the full path: labels, animation, analytics scene
 * change and the saved dungeon name. Dungeon_Header_Setup only refreshes the option labels.
 */
using UnityEngine;
using System.Collections;
using System;

public class Dungeon_Popup_Detail_controller : MonoBehaviour 
{
	public GameObject Frame;

	public UILabel Stage_Name_Label;
	public UILabel Stage_Area_Label;

	public UILabel Option_Stage_Name_Label;
	public UILabel Option_Stage_Area_Label;

	private DungeonManager dungeon_manager;
	private Game_Analytic_Manager Analytic_Controller;
	private Collider objectCollider;

	private String Stage_name;
	private String Stage_Num;
	private int Substage_Char;
	private float init_delay;

	private Char Area_name;

	/// <summary>
	/// Puts the banner in its closed state: the collider is turned off so it can't be tapped, both
	/// labels are made transparent with a zero-length alpha tween, and the frame is flattened to
	/// zero height.
	/// </summary>
	void Start()
	{
		objectCollider = gameObject.GetComponent<Collider>();
		objectCollider.enabled = false;
				
		dungeon_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
		Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();

		TweenAlpha.Begin(Stage_Name_Label.gameObject, 0f, 0f);
		TweenAlpha.Begin(Stage_Area_Label.gameObject, 0f, 0f);

		Frame.transform.localScale = new Vector3(1f, 0f, 1f);
	}

	public void Init_Label_setup (string dungeon_id, string stage_id, string substage_id, float delay)
	{
		Dungeon dungeon = dungeon_manager._list.Find(delegate(Dungeon x){ 
			return x._id.Equals(dungeon_id); 
		});
		Stage_name = GameWordingUtility.Get_NormalLocalize(dungeon._name);
		// Reads the two characters at index 3 as an integer, so "07" becomes "7" with no leading
		// zero.
		Stage_Num = (int.Parse(stage_id.Substring(3, 2))).ToString();
		Substage_Char = (int.Parse(substage_id.Substring(7,2)));
		// Maps substage numbers onto letters starting at 'A' and wrapping every 26: substage 3
		// gives (3-1)%26=2, 65+2 = 'C'; substage 27 gives 0, which is 'A'.
		Area_name = (char)(65 + ((Substage_Char - 1) % 26));

		Stage_Name_Label.text = "" + Stage_name;
		Stage_Area_Label.text = Localization.Get("label_stage") + " " + Stage_Num + " " + Localization.Get("label_area") + " " + Area_name;

		Option_Stage_Name_Label.text = "" + Stage_name;
		Option_Stage_Area_Label.text = Localization.Get("label_stage") + " " + Stage_Num + " " + Localization.Get("label_area") + " " + Area_name;

		init_delay = delay;

		// The coroutine reads init_delay, so the delay has to be stored before it starts.
		StartCoroutine (Play_Animation());

		// The analytics scene name uses the English wording of the dungeon name, while the saved
		// "Current_Dungeon" value below uses the localized one.
		Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Dungeon, GameWordingUtility.Get_NormalLocalizeWithEngLanguage(dungeon._name) + " " + Stage_Num);

		PlayerPrefs.SetString ("Current_Dungeon", Stage_name + " " + Stage_Num);
	}
	
	/// <summary>
	/// Uses the same id parsing as Init_Label_setup, but only the option labels change; there is no
	/// animation, analytics call or saved value.
	/// </summary>
	public void Dungeon_Header_Setup (string dungeon_id, string stage_id, string substage_id)
	{
		Dungeon dungeon = dungeon_manager._list.Find(delegate(Dungeon x){ 
			return x._id.Equals(dungeon_id); 
		});
		Stage_name = GameWordingUtility.Get_NormalLocalize(dungeon._name);
		Stage_Num = (int.Parse(stage_id.Substring(3, 2))).ToString();
		Substage_Char = (int.Parse(substage_id.Substring(7,2)));
		Area_name = (char)(65 + ((Substage_Char - 1) % 26));
		
		Option_Stage_Name_Label.text = "" + Stage_name;
		Option_Stage_Area_Label.text = Localization.Get("label_stage") + " " + Stage_Num + " " + Localization.Get("label_area") + " " + Area_name;
	}

	/// <summary>
	/// Timeline after init_delay: the frame opens in 0.15 s, the labels drift 40 units sideways
	/// over 3 s while fading in over 0.5 s, they fade out at 3 s, the frame closes 0.3 s later, and
	/// the whole object is flattened after another 0.15 s.
	/// </summary>
	IEnumerator Play_Animation ()
	{
		Stage_Name_Label.transform.localPosition = new Vector3(20f, 38f, 0f);
		Stage_Area_Label.transform.localPosition = new Vector3(-20f, -55f, 0f);

		Frame.transform.localScale = new Vector3 (1f, 0f, 1f);
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);

		TweenAlpha.Begin (Stage_Name_Label.gameObject, 0f, 0f);
		TweenAlpha.Begin (Stage_Area_Label.gameObject, 0f, 0f);

		yield return new WaitForSeconds (init_delay);

		// The collider is on only between the frame opening and the frame closing.
		objectCollider.enabled = true;

		TweenScale.Begin (Frame, 0.15f, new Vector3 (1.0f, 1f, 1f));
		TweenPosition.Begin (Stage_Name_Label.gameObject, 3f, new Vector3 (-20f, 38f, 0f));
		TweenPosition.Begin (Stage_Area_Label.gameObject, 3f, new Vector3 (20f, -55f, 0f));
		
		TweenAlpha.Begin (Stage_Name_Label.gameObject, .5f, 1f);
		TweenAlpha.Begin (Stage_Area_Label.gameObject, .5f, 1f);
		
		yield return new WaitForSeconds (3f);
		
		TweenAlpha.Begin (Stage_Name_Label.gameObject, .5f, 0f);
		TweenAlpha.Begin (Stage_Area_Label.gameObject, .5f, 0f);
		
		yield return new WaitForSeconds (0.3f);
		
		TweenScale.Begin (Frame , 0.15f, new Vector3 (1f, 0f, 1f));

		objectCollider.enabled = false;

		yield return new WaitForSeconds (.15f);

		// Leaves the root at zero height; the next run sets it back to full scale at its start.
		transform.localScale = new Vector3(1f, 0f, 1f);


	}
}
