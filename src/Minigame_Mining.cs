/*
 * Runs a timed mining minigame in which the player breaks up to four of six rocks, and each break
 * flies an item into one of four result slots before the winnings are revealed. StartGame resets
 * the screen and drops the rocks in, and StartMining either runs PreStartGame locally or sends a
 * start request to the dungeon service. PreStartGame turns on the rock colliders and the 9-second
 * gauge, and Rock_Destroy and DropItem count the breaks. EndGame runs at most once per round, from
 * Update when the gauge empties or from the fourth drop, because both triggers need StartTime and
 * EndGame clears it at once. GetReward then builds rewards locally or sends the break flags to the
 * service, and SetSpriteAndAtlas fills the slots and starts EndGameResult; PostEndGame and
 * Close_Button fade the screen out and move it away.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Facebook.Unity;
using com.pelroFen.chaosSphere.common.networkObject;


public class Minigame_Mining : MonoBehaviour {

	/// <summary>
	/// Set from outside this class; EndGame disables it and EndGameResult re-enables it only after
	/// the last reveal, so the result button can't be pressed mid-animation.
	/// </summary>
	public Collider resultButtonCollider;

    /// <summary>
    /// Number of rocks broken this round, 0 to 4. DropItem increments it, and its value picks the
    /// item slot, the end trigger and how many results EndGameResult reveals.
    /// </summary>
    public int RockBreak_Count;

    /// <summary>
    /// True while the countdown runs. PreStartGame sets it, EndGame clears it first thing, and
    /// Update drains the gauge only while it is set.
    /// </summary>
    private bool StartTime;
	/// <summary>
	/// Stops Update from starting EndGame again on later frames once the gauge reaches zero;
	/// StartGame clears it.
	/// </summary>
	private bool TimeUp;

	/// <summary>
	/// One flag per rock, where index RockNum - 1 is rock RockNum. GetReward counts or sends these,
	/// so a round's rewards follow which rocks broke, not the order they broke in.
	/// </summary>
	private bool[] isRockBreakList;

	private UISprite	TimerGuage;

	private UISprite Result_OKButton;

	private UISprite Item_Result01;
	private UISprite Item_Result02;
	private UISprite Item_Result03;
	private UISprite Item_Result04;

	private UISprite Item_Result_Sprite01;
	private UISprite Item_Result_Sprite02;
	private UISprite Item_Result_Sprite03;
	private UISprite Item_Result_Sprite04;

	private UILabel Item_Result_Name01;
	private UILabel Item_Result_Name02;
	private UILabel Item_Result_Name03;
	private UILabel Item_Result_Name04;

	private GameObject Lamp_Effect;

	private GameObject TopUI;
	private GameObject Item_Panel;
	private GameObject Result_Panel;

    private GameObject Rock1;
    private GameObject Shadow1;
    private GameObject Rock2;
	private GameObject Shadow2;
	private GameObject Rock3;
    private GameObject Shadow3;
	private GameObject Rock4;
	private GameObject Shadow4;
	private GameObject Rock5;
	private GameObject Shadow5;
	private GameObject Rock6;
	private GameObject Shadow6;

    private GameObject Item1;
	private GameObject Item2;
	private GameObject Item3;
	private GameObject Item4;

	private Collider Col_R1;
	private Collider Col_R2;
	private Collider Col_R3;
	private Collider Col_R4;
	private Collider Col_R5;
	private Collider Col_R6;

    private Mining_Rock_Controller Rock_C01;
    private Mining_Rock_Controller Rock_C02;
    private Mining_Rock_Controller Rock_C03;
	private Mining_Rock_Controller Rock_C04;
	private Mining_Rock_Controller Rock_C05;
	private Mining_Rock_Controller Rock_C06;
	
	private Atlas_ItemIcon_Controller atlas_controller;
	private DungeonSystem_Service dungeon_service;
    private CharacterManager character_manager;

	private float temp_timeScale;

	//---------------------------------------------
	// Luu tru cac instance de sound manager xu ly
	//---------------------------------------------
	private Game_Sound_Manager SoundManager;
	/// <summary>
	/// Every Find here must succeed, because a missing child makes the following .gameObject or
	/// GetComponent call throw and leaves the later fields unset.
	/// </summary>
	void Start () {
		// These two managers are found by scene object name. The dungeon service is used only when
		// GAME_MODE is neither "CLIENT" nor empty.
		dungeon_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service> ();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();

		TopUI = transform.Find ("Top_UI").gameObject;
		Item_Panel = transform.Find ("Item_Panel").gameObject;
		Result_Panel = transform.Find ("Result_Panel").gameObject;
		Result_OKButton = Result_Panel.transform.Find ("OK_Button").GetComponent<UISprite> ();

        Rock1 = transform.Find("Rock1").gameObject;
        Rock2 = transform.Find("Rock2").gameObject;
        Rock3 = transform.Find("Rock3").gameObject;
		Rock4 = transform.Find("Rock4").gameObject;
		Rock5 = transform.Find("Rock5").gameObject;
		Rock6 = transform.Find("Rock6").gameObject;

        Shadow1 = transform.Find("Shadow1").gameObject;
        Shadow2 = transform.Find("Shadow2").gameObject;
        Shadow3 = transform.Find("Shadow3").gameObject;
		Shadow4 = transform.Find("Shadow4").gameObject;
		Shadow5 = transform.Find("Shadow5").gameObject;
		Shadow6 = transform.Find("Shadow6").gameObject;

        Item1 = transform.Find ("Item_Panel/Item1").gameObject;
		Item2 = transform.Find ("Item_Panel/Item2").gameObject;
		Item3 = transform.Find ("Item_Panel/Item3").gameObject;
		Item4 = transform.Find ("Item_Panel/Item4").gameObject;

		Col_R1 = Rock1.GetComponent<Collider>();
        Col_R2 = Rock2.GetComponent<Collider>();
        Col_R3 = Rock3.GetComponent<Collider>();
		Col_R4 = Rock4.GetComponent<Collider>();
		Col_R5 = Rock5.GetComponent<Collider>();
		Col_R6 = Rock6.GetComponent<Collider>();

        TimerGuage = transform.Find("Top_UI/Time_Guage/Guage").GetComponent<UISprite>();
        Lamp_Effect = GameObject.Find("Mine_lamp_fire");
        // The lamp object is found globally and switched off once here; nothing else in this class
        // turns it back on.
        Lamp_Effect.SetActive(false);
        Item_Result01 = transform.Find("Item_Panel/Item_Frame_1").GetComponent<UISprite>();
        Item_Result02 = transform.Find("Item_Panel/Item_Frame_2").GetComponent<UISprite>();
        Item_Result03 = transform.Find("Item_Panel/Item_Frame_3").GetComponent<UISprite>();
		Item_Result04 = transform.Find("Item_Panel/Item_Frame_4").GetComponent<UISprite>();

		Item_Result_Sprite01 = transform.Find("Item_Panel/Item_Frame_1/Item_Result_1").GetComponent<UISprite>();
        Item_Result_Sprite02 = transform.Find("Item_Panel/Item_Frame_2/Item_Result_2").GetComponent<UISprite>();
        Item_Result_Sprite03 = transform.Find("Item_Panel/Item_Frame_3/Item_Result_3").GetComponent<UISprite>();
		Item_Result_Sprite04 = transform.Find("Item_Panel/Item_Frame_4/Item_Result_4").GetComponent<UISprite>();

		Item_Result_Name01 = transform.Find ("Item_Panel/Item_Frame_1/Detail_Panel/Text").GetComponent<UILabel> ();
		Item_Result_Name02 = transform.Find ("Item_Panel/Item_Frame_2/Detail_Panel/Text").GetComponent<UILabel> ();
		Item_Result_Name03 = transform.Find ("Item_Panel/Item_Frame_3/Detail_Panel/Text").GetComponent<UILabel> ();
		Item_Result_Name04 = transform.Find ("Item_Panel/Item_Frame_4/Detail_Panel/Text").GetComponent<UILabel> ();

		Rock_C01 = Rock1.GetComponent<Mining_Rock_Controller>();
        Rock_C02 = Rock2.GetComponent<Mining_Rock_Controller>();
        Rock_C03 = Rock3.GetComponent<Mining_Rock_Controller>();
        Rock_C04 = Rock4.GetComponent<Mining_Rock_Controller>();
		Rock_C05 = Rock5.GetComponent<Mining_Rock_Controller>();
		Rock_C06 = Rock6.GetComponent<Mining_Rock_Controller>();

		// Sized for the six rocks Rock_Destroy accepts. StartGame clears it each round instead of
		// reallocating it.
		isRockBreakList = new bool[6];

        //---------------------------------------------
		// Ket noi de Sound Manager xu ly
		//---------------------------------------------
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
	}
	
	/// <summary>
	/// Time.deltaTime / 9 drains a full gauge in 9 seconds of scaled time. SetupGame sets the time
	/// scale to 1, so that is also about 9 real seconds.
	/// </summary>
	void Update () {
        if(StartTime)
        {
            TimerGuage.fillAmount -= Time.deltaTime / 9;
        }

        // The check reads the gauge in the same frame it was drained. TimeUp is set right after
        // the coroutine starts, so a gauge stuck at zero can't start a second EndGame.
        if(!TimeUp && TimerGuage.fillAmount <= 0 && StartTime)
        {
			StartCoroutine(EndGame());
			TimeUp = true;
        }
	}

	/// <summary>
	/// Prepares a round but doesn't start the timer. Rocks stay unclickable until PreStartGame,
	/// which StartMining reaches in client mode.
	/// </summary>
	public void StartGame()
	{
		// StartCoroutine runs SetupGame up to its first wait right away, so the time scale and
		// screen position change before the resets below. The rock drops follow 0.6 s later, after
		// these resets are done.
		StartCoroutine(SetupGame());

		TimeUp = false;

		// The result panel is flattened to zero height here, so EndGame's scale tween to (1,1,1)
		// opens it vertically.
		Result_Panel.transform.localScale = new Vector3 (1, 0, 1);
		Result_OKButton.alpha = 0;

		TweenAlpha.Begin(TopUI, 0, 0);
		TweenAlpha.Begin(Item_Panel, 0, 0);

		// Result frames are hidden and the plain slot frames shown, the reverse of what
		// EndGameResult does per slot during the reveal.
		TweenAlpha.Begin(Item_Result01.gameObject, 0, 0);
		TweenAlpha.Begin(Item_Result02.gameObject, 0, 0);
		TweenAlpha.Begin(Item_Result03.gameObject, 0, 0);
		TweenAlpha.Begin(Item_Result04.gameObject, 0, 0);

		TweenAlpha.Begin(GameObject.Find("Item_Panel/Frame_1"), 0, 1);
		TweenAlpha.Begin(GameObject.Find("Item_Panel/Frame_2"), 0, 1);
		TweenAlpha.Begin(GameObject.Find("Item_Panel/Frame_3"), 0, 1);
		TweenAlpha.Begin(GameObject.Find("Item_Panel/Frame_4"), 0, 1);

		// Both the count and the per-rock flags must be cleared together. Rock_Destroy stops at a
		// count of 4, and GetReward reads the flags.
		RockBreak_Count = 0;
		System.Array.Clear(isRockBreakList, 0, isRockBreakList.Length);

        // EndGame and DropItem shrink items to 0.6 and the panel to 2.2, so each round restores
        // full scale first.
        Item1.transform.localScale = new Vector3(1, 1, 1);
		Item2.transform.localScale = new Vector3(1, 1, 1);
		Item3.transform.localScale = new Vector3(1, 1, 1);
		Item4.transform.localScale = new Vector3(1, 1, 1);

        Rock_C01.Reset_Rock();
        Rock_C02.Reset_Rock();
        Rock_C03.Reset_Rock();
        Rock_C04.Reset_Rock();
		Rock_C05.Reset_Rock();
		Rock_C06.Reset_Rock();

        // A full gauge means 9 seconds at the drain rate in Update.
        TimerGuage.fillAmount = 1;

		// Puts the item panel back in its corner, undoing EndGame's move of the panel to the local
		// origin.
		Item_Panel.transform.transform.localPosition = new Vector3(390, -300, 1);
		Item_Panel.transform.transform.localScale = new Vector3(1, 1, 1);

		// Restored to 1.5 because PreStartGame grows the start text to 3.5, and EndGame's
		// ScaleFrom animates the finish text from 4 back to this value.
		GameObject.Find("MiniGame_Mining/Start_Text").transform.localScale = new Vector3(1.5f, 1.5f, 1);
		GameObject.Find("MiniGame_Mining/Finish_Text").transform.localScale = new Vector3(1.5f, 1.5f, 1);

		// The tutorial tab starts collapsed; SetupGame scales it back in after the rocks have
		// landed.
		TweenScale.Begin(GameObject.Find("Black_Tab_Tutorial"), 0, new Vector3(0,0,0));

		// Colliders stay off through the intro, so Rock_Destroy can't be reached before
		// PreStartGame enables them.
		Col_R1.enabled = false;
		Col_R2.enabled = false;
		Col_R3.enabled = false;
		Col_R4.enabled = false;
		Col_R5.enabled = false;
		Col_R6.enabled = false;
	}

	/// <summary>
	/// Plays the intro. The rocks land in the order 2, 3, 1, 5, 6, 4, each 0.15 s after the last,
	/// and the tutorial tab appears about 2.35 s after the start (0.6 + 5 × 0.15 + 1).
	/// </summary>
	IEnumerator SetupGame()
	{
		// Forces normal speed, so the WaitForSeconds delays and the gauge drain here run in real
		// time whatever the dungeon's scale was. PostEndGame restores the dungeon scale
		// afterwards.
		GameTimeUtility.SetTimeScale(1.0f);
		// Moves this screen under the camera; PostEndGame and Finish_Mining_Game later move it far
		// away to hide it.
		this.gameObject.transform.localPosition = GameObject.Find("Camera").transform.localPosition;
		TweenAlpha.Begin(this.gameObject, 0.3f, 1);

		yield return new WaitForSeconds(0.6f);

		SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.MINI_MINING_ROCKDROP);

		// MoveFrom starts the rock at local y 250 and bounces it back to where it already sits.
		// Rocks 1 to 3 fall from 250 and rocks 4 to 6 from 160.
		iTween.MoveFrom (Rock2, iTween.Hash ("position", new Vector3(Rock2.transform.localPosition.x, 250, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock2, 0.4f, 1);
		iTween.ScaleFrom (Shadow2, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow2, 0.3f, 1);
		// Only one camera shake is started, and its 1.5 s length covers all six drops.
		iTween.ShakePosition(GameObject.Find("Camera"), iTween.Hash("amount", new Vector3(0 , 0.05f, 0), "delay", 0.1f, "time", 1.5f));

		yield return new WaitForSeconds(0.15f);

		iTween.MoveFrom (Rock3, iTween.Hash ("position", new Vector3(Rock3.transform.localPosition.x, 250, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock3, 0.4f, 1);
		iTween.ScaleFrom (Shadow3, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow3, 0.3f, 1);

		yield return new WaitForSeconds(0.15f);

		iTween.MoveFrom (Rock1, iTween.Hash ("position", new Vector3(Rock1.transform.localPosition.x, 250, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock1, 0.4f, 1);
		iTween.ScaleFrom (Shadow1, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow1, 0.3f, 1);

		yield return new WaitForSeconds(0.15f);

		iTween.MoveFrom (Rock5, iTween.Hash ("position", new Vector3(Rock5.transform.localPosition.x, 160, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock5, 0.4f, 1);
		iTween.ScaleFrom (Shadow5, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow5, 0.3f, 1);

		yield return new WaitForSeconds(0.15f);

		iTween.MoveFrom (Rock6, iTween.Hash ("position", new Vector3(Rock6.transform.localPosition.x, 160, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock6, 0.4f, 1);
		iTween.ScaleFrom (Shadow6, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow6, 0.3f, 1);

		yield return new WaitForSeconds(0.15f);

		iTween.MoveFrom (Rock4, iTween.Hash ("position", new Vector3(Rock4.transform.localPosition.x, 160, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));
		TweenAlpha.Begin (Rock4, 0.4f, 1);
		iTween.ScaleFrom (Shadow4, iTween.Hash ("scale", new Vector3 (0.5f, 0.5f, 1), "time", 0.4f, "easetype", iTween.EaseType.easeOutBounce));
		TweenAlpha.Begin (Shadow4, 0.3f, 1);

		yield return new WaitForSeconds(1);
		TweenScale.Begin(GameObject.Find("Black_Tab_Tutorial"), 0.2f, new Vector3(1,1,1));
	}

	/// <summary>
	/// Real start of play, about 0.95 s in total (0.1 + 0.3 + 0.35 + 0.2). The start text pops, the
	/// UI fades in, and only then do the timer and rock colliders turn on.
	/// </summary>
	public IEnumerator PreStartGame()
	{
		TweenScale.Begin(GameObject.Find("Black_Tab_Tutorial"), 0, new Vector3(0, 0, 0));

		yield return new WaitForSeconds(0.1f);

		SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_START);

		TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Start_Text"), 0, 1);
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(GameObject.Find("MiniGame_Mining/Start_Text"), iTween.Hash("scale", new Vector3(3.5f, 3.5f, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
		TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Start_Text"), 0.5f, 0);
		yield return new WaitForSeconds(0.35f);

		TweenAlpha.Begin(TopUI, 0.2f, 1);
		TweenAlpha.Begin(Item_Panel, 0.2f, 1);

		yield return new WaitForSeconds(0.2f);
		// From this point Update drains the gauge, and EndGame must clear this flag again to stop
		// it.
		StartTime = true;
		Col_R1.enabled = true;
		Col_R2.enabled = true;
		Col_R3.enabled = true;
		Col_R4.enabled = true;
		Col_R5.enabled = true;
		Col_R6.enabled = true;
	}

    /// <summary>
    /// Client mode, or a GAME_MODE that was never set, plays straight away. Any other mode only
    /// collapses the tutorial and asks the dungeon service to start, and this method doesn't start
    /// the countdown itself in that branch.
    /// </summary>
    public void StartMining()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
			StartCoroutine (PreStartGame ());
		} else {
			TweenScale.Begin(GameObject.Find("Black_Tab_Tutorial"), 0, new Vector3(0, 0, 0));
			dungeon_service.sendStartPlayMiniGame ("mining_game");
		}
    }

	/// <summary>
	/// Handles a break of rock RockNum, where 1 to 6 are valid. A value outside 1 to 6 fails on the
	/// array index before any rock is touched.
	/// </summary>
	public void Rock_Destroy(int RockNum)
	{
        // Ignores breaks after the fourth. DropItem raises the count before its first wait, inside
        // this call, so the fourth break already closes this gate.
        if (RockBreak_Count < 4)
        {
			// The flag is set before the rock is hidden, so GetReward sees it even if the
			// animations are cut short.
			isRockBreakList [RockNum - 1] = true;
            if (RockNum == 1)
            {
                TweenAlpha.Begin(Rock1, 0.2f, 0);
                TweenAlpha.Begin(Shadow1, 0.2f, 0);
				// Disabling the collider keeps the same rock from being hit again during its 0.2 s
				// fade.
				Col_R1.enabled = false;
				StartCoroutine(DropItem(Rock1.transform.position));
            }
            if (RockNum == 2)
            {
                TweenAlpha.Begin(Rock2, 0.2f, 0);
                TweenAlpha.Begin(Shadow2, 0.2f, 0);
				Col_R2.enabled = false;
				StartCoroutine(DropItem(Rock2.transform.position));
            }
            if (RockNum == 3)
            {
                TweenAlpha.Begin(Rock3, 0.2f, 0);
                TweenAlpha.Begin(Shadow3, 0.2f, 0);
				Col_R3.enabled = false;
				StartCoroutine(DropItem(Rock3.transform.position));
            }
			if (RockNum == 4)
			{
				TweenAlpha.Begin(Rock4, 0.2f, 0);
				TweenAlpha.Begin(Shadow4, 0.2f, 0);
				Col_R4.enabled = false;
				StartCoroutine(DropItem(Rock4.transform.position));
			}
			if (RockNum == 5)
			{
				TweenAlpha.Begin(Rock5, 0.2f, 0);
				TweenAlpha.Begin(Shadow5, 0.2f, 0);
				Col_R5.enabled = false;
				StartCoroutine(DropItem(Rock5.transform.position));
			}
			if (RockNum == 6)
			{
				TweenAlpha.Begin(Rock6, 0.2f, 0);
				TweenAlpha.Begin(Shadow6, 0.2f, 0);
				Col_R6.enabled = false;
				StartCoroutine(DropItem(Rock6.transform.position));
			}
        }
    }

    /// <summary>
    /// Flies the next free item from the broken rock's position into its slot: up 0.2, bounce down
    /// 0.25, then over 0.5 s to Frame_N at 0.6 scale. After the fourth item has landed it ends the
    /// game.
    /// </summary>
    IEnumerator DropItem(Vector3 ItemDropPos)
    {
        RockBreak_Count += 1;
        // The count is copied so this coroutine keeps its own slot while later breaks raise the
        // shared count. For example, if rock 5 breaks first and then rock 2, Item1 rises from rock
        // 5 and Item2 from rock 2.
        int tempRockBreak_Count = RockBreak_Count;
        if (tempRockBreak_Count <= 4)
        {
            // Items are found by path with the slot number appended, so children named Item1 to
            // Item4 and Frame_1 to Frame_4 must exist under Item_Panel.
            GameObject.Find("Item_Panel/Item" + tempRockBreak_Count).transform.position = ItemDropPos;
            TweenAlpha.Begin(GameObject.Find("Item_Panel/Item" + tempRockBreak_Count), 1, 1);
            iTween.MoveBy(GameObject.Find("Item_Panel/Item" + tempRockBreak_Count), iTween.Hash("y", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "time", 0.2f));
            yield return new WaitForSeconds(0.2f);
            iTween.MoveBy(GameObject.Find("Item_Panel/Item" + tempRockBreak_Count), iTween.Hash("y", -0.25f, "easetype", iTween.EaseType.easeOutBounce, "time", 0.4f));
            // Total wait so far is 0.8 s, so the fourth break reaches the end check only after its
            // item has bounced. The gauge can still run out during that time.
            yield return new WaitForSeconds(0.6f);
            iTween.MoveTo(GameObject.Find("Item_Panel/Item" + tempRockBreak_Count), iTween.Hash("position", GameObject.Find("Item_Panel/Frame_" + tempRockBreak_Count).transform.position, "easetype", iTween.EaseType.easeInOutQuad, "time", 0.5f));
            iTween.ScaleTo(GameObject.Find("Item_Panel/Item" + tempRockBreak_Count), iTween.Hash("scale", new Vector3(0.6f, 0.6f, 1), "time", 0.5f, "easetype", iTween.EaseType.linear));
        }

        // StartTime stops a second EndGame when the timer already ended the round during the 0.8 s
        // wait.
        if (tempRockBreak_Count == 4 && StartTime)
        {
			StartCoroutine(EndGame());
		}
    }

    /// <summary>
    /// Closing sequence: it stops play at once, fades the rocks and top UI after 1 s, hides the
    /// finish text after another 1 s, then after 0.2 s enlarges the item panel to the center and
    /// opens the result panel before asking for rewards.
    /// </summary>
    IEnumerator EndGame()
    {
		// Cleared first so that neither Update nor a late DropItem can start another EndGame.
		StartTime = false;

		Col_R1.enabled = false;
		Col_R2.enabled = false;
		Col_R3.enabled = false;
		Col_R4.enabled = false;
		Col_R5.enabled = false;
		Col_R6.enabled = false;

		SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_FISHING_FINISH);

		iTween.ScaleFrom(GameObject.Find("MiniGame_Mining/Finish_Text"), iTween.Hash("scale", new Vector3(4, 4, 4), "time", 0.35f, "easetype", iTween.EaseType.easeInBack));
        TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Finish_Text"), 0.35f, 1);

        yield return new WaitForSeconds(1);

        TweenAlpha.Begin(Rock1, 0.2f, 0);
        TweenAlpha.Begin(Shadow1, 0.2f, 0);

        TweenAlpha.Begin(Rock2, 0.2f, 0);
        TweenAlpha.Begin(Shadow2, 0.2f, 0);

        TweenAlpha.Begin(Rock3, 0.2f, 0);
        TweenAlpha.Begin(Shadow3, 0.2f, 0);

		TweenAlpha.Begin(Rock4, 0.2f, 0);
		TweenAlpha.Begin(Shadow4, 0.2f, 0);

		TweenAlpha.Begin(Rock5, 0.2f, 0);
		TweenAlpha.Begin(Shadow5, 0.2f, 0);

		TweenAlpha.Begin(Rock6, 0.2f, 0);
		TweenAlpha.Begin(Shadow6, 0.2f, 0);

        TweenAlpha.Begin(TopUI, 0.4f, 0);

        yield return new WaitForSeconds(1);
        TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Finish_Text"), 0.3f, 0);

		yield return new WaitForSeconds(0.2f);

		// The panel moves to local origin and scales to 2.2; StartGame undoes both for the next
		// round.
		iTween.MoveTo(GameObject.Find("Item_Panel"), iTween.Hash("position", new Vector3(0, 0, 0), "easetype", iTween.EaseType.easeInOutQuad, "time", 0.3f, "islocal", true));
		TweenScale.Begin(GameObject.Find("Item_Panel"), 0.3f, new Vector3(2.2f, 2.2f, 1));
		TweenScale.Begin(Result_Panel.gameObject, 0.2f, new Vector3(1, 1, 1));

		// The button stays off until EndGameResult finishes its reveal.
		resultButtonCollider.enabled = false;

		// In client mode this leads straight to SetSpriteAndAtlas and EndGameResult. In other
		// modes this method only sends the flags.
		GetReward();
	}

	/// <summary>
	/// Reveals one slot per broken rock, chosen by RockBreak_Count. Each branch waits 2.5 s before
	/// its first reveal, for example with 3 breaks 0.5 + 0.25 + 0.25 + 1.5, so the reveal starts at
	/// the same time whatever the count. With 0 breaks, only the final wait runs.
	/// </summary>
	public IEnumerator EndGameResult()
	{
		if(RockBreak_Count == 4)
		{
			yield return new WaitForSeconds(0.5f);

			// One break effect is loaded and spawned over each item in turn, 0.25 s apart, before
			// the reveals.
			GameObject Effect_Rock_Explode01 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
			Effect_Rock_Explode01.transform.position = Item1.transform.position;

			yield return new WaitForSeconds(0.25f);

			GameObject Effect_Rock_Explode02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
			Effect_Rock_Explode02.transform.position = Item2.transform.position;

			yield return new WaitForSeconds(0.25f);

			GameObject Effect_Rock_Explode03 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
			Effect_Rock_Explode03.transform.position = Item3.transform.position;

			yield return new WaitForSeconds(0.25f);

			GameObject Effect_Rock_Explode04 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
			Effect_Rock_Explode04.transform.position = Item4.transform.position;

			yield return new WaitForSeconds(1.25f);

			// A reveal hides the flown item and its plain frame and shows the result frame that
			// SetSpriteAndAtlas filled.
			TweenAlpha.Begin (Item1, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_1"), 0, 0);
            TweenAlpha.Begin(Item_Result01.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

            yield return new WaitForSeconds(0.25f);

			TweenAlpha.Begin (Item2, 0, 0);
			TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_2"), 0, 0);
			TweenAlpha.Begin(Item_Result02.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

			yield return new WaitForSeconds(0.25f);

			TweenAlpha.Begin (Item3, 0, 0);
			TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_3"), 0, 0);
			TweenAlpha.Begin(Item_Result03.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

			yield return new WaitForSeconds(0.25f);

			TweenAlpha.Begin (Item4, 0, 0);
			TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_4"), 0, 0);
			TweenAlpha.Begin(Item_Result04.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);
		}

        if (RockBreak_Count == 3)
        {
            yield return new WaitForSeconds(0.5f);

            GameObject Effect_Rock_Explode01 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode01.transform.position = Item1.transform.position;

            yield return new WaitForSeconds(0.25f);

            GameObject Effect_Rock_Explode02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode02.transform.position = Item2.transform.position;

            yield return new WaitForSeconds(0.25f);

            GameObject Effect_Rock_Explode03 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode03.transform.position = Item3.transform.position;

            yield return new WaitForSeconds(1.5f);

            TweenAlpha.Begin(Item1, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_1"), 0, 0);
            TweenAlpha.Begin(Item_Result01.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

            yield return new WaitForSeconds(0.25f);

            TweenAlpha.Begin(Item2, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_2"), 0, 0);
            TweenAlpha.Begin(Item_Result02.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

            yield return new WaitForSeconds(0.25f);

            TweenAlpha.Begin(Item3, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_3"), 0, 0);
            TweenAlpha.Begin(Item_Result03.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);
		}

        if (RockBreak_Count == 2)
        {
            yield return new WaitForSeconds(0.5f);

            GameObject Effect_Rock_Explode01 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode01.transform.position = Item1.transform.position;

            yield return new WaitForSeconds(0.25f);

            GameObject Effect_Rock_Explode02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode02.transform.position = Item2.transform.position;

            yield return new WaitForSeconds(1.75f);

            TweenAlpha.Begin(Item1, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_1"), 0, 0);
            TweenAlpha.Begin(Item_Result01.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);

            yield return new WaitForSeconds(0.25f);

            TweenAlpha.Begin(Item2, 0, 0);
			TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_2"), 0, 0);
			TweenAlpha.Begin(Item_Result02.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);
		}

        if (RockBreak_Count == 1)
        {
            yield return new WaitForSeconds(0.5f);

            GameObject Effect_Rock_Explode01 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Minigame/Mine_Result_Break", typeof(GameObject)));
            Effect_Rock_Explode01.transform.position = Item1.transform.position;

            yield return new WaitForSeconds(2);

            TweenAlpha.Begin(Item1, 0, 0);
            TweenAlpha.Begin(GameObject.Find("MiniGame_Mining/Item_Panel/Frame_1"), 0, 0);
            TweenAlpha.Begin(Item_Result01.gameObject, 0, 1);
			SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.MINI_MINING_REVEAL);
		}

        // This final wait runs in every case, including a count of 0, before the OK button is made
        // visible and clickable.
        yield return new WaitForSeconds(1);

		Result_OKButton.alpha = 1;

		resultButtonCollider.enabled = true;
    }

	/// <summary>
	/// Fades this screen out and returns the game speed to the dungeon's own scale, which SetupGame
	/// had overridden.
	/// </summary>
	public IEnumerator PostEndGame()
	{
		GameTimeUtility.SetTimeScale(GameTimeUtility.GetDungeonTimeScale());
		TweenAlpha.Begin (this.gameObject, 0.3f, 0);

		yield return new WaitForSeconds(0.3f);

		// After the 0.3 s fade the screen is moved to y 2000, out of the camera's view.
		this.gameObject.transform.localPosition = new Vector3 (0, 2000, 0);
	}

	/// <summary>
	/// Hides the screen without touching the time scale, unlike PostEndGame.
	/// </summary>
	public void Close_Button()
	{
		StartCoroutine (Finish_Mining_Game ());
	}

	IEnumerator Finish_Mining_Game()
	{
		TweenAlpha.Begin(GameObject.Find("MiniGame_Mining"), 0.2f, 0);
		yield return new WaitForSeconds(0.2f);

		// The object is looked up by name again, and the screen is moved to (-2000, -2000) rather
		// than the position PostEndGame uses.
		GameObject.Find("MiniGame_Mining").transform.localPosition = new Vector3(-2000, -2000, 1);
	}

	/// <summary>
	/// Turns the round's break flags into rewards, either locally or through the dungeon service,
	/// depending on GAME_MODE in the same way as StartMining.
	/// </summary>
	private void GetReward()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
            ArrayList itemlist = new ArrayList ();
			// One ItemAmount with a fixed id and amount 1. The same instance is added once per
			// broken rock, so three breaks give three entries of that item.
			ItemAmount item = new ItemAmount (8007700, 1);
		
            // All six flags are scanned, and at most four can be set because Rock_Destroy stops at
            // four breaks.
            for (int i = 0; i < isRockBreakList.Length; i++) {
				if (isRockBreakList [i]) {
					itemlist.Add (item);
				}
			}

            // Fills the result slots and starts the reveal before the items are added to the
            // player's collection.
            SetSpriteAndAtlas(itemlist);
            character_manager.editPlayerCharacterCollectedItemWithItemList (itemlist, false);
		} else {
			// Only the flags are sent here. SetSpriteAndAtlas is public, and this method doesn't
			// call it in this branch.
			dungeon_service.sendEndPlayMiniGame ("mining_game", isRockBreakList);
		}
	}

    /// <summary>
    /// Gives each unit of each ItemAmount the next of the four result slots in list order, then
    /// starts EndGameResult. For example, a list with amounts 1 and 2 fills slot 1 with the first
    /// item and slots 2 and 3 with the second.
    /// </summary>
    public void SetSpriteAndAtlas(ArrayList itemList)
    {
        // The atlas controller is looked up lazily on first use and then kept.
        if (atlas_controller == null) {
            atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
        }
        // The counter runs across all entries and amounts, and units past the fourth raise it
        // without filling any slot.
        int counter = 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemAmount itemAmount = (ItemAmount)itemList[i];
            Item item = atlas_controller.Get_ItemWithItemId(itemAmount.getItemId().ToString());
            for (int j = 0; j < itemAmount.getAmount(); j++)
            {
                if(counter == 0)
                {
                  	// The atlas arrives through a coroutine callback, possibly after this method
                  	// returns. The sprite name and label are set at once and take effect against
                  	// whichever atlas is current.
                  	StartCoroutine (atlas_controller.SelectItemIconAtlasFromAssetBundle (item, (x) => {
						Item_Result_Sprite01.atlas = x;
					}));
                    Item_Result_Sprite01.spriteName = atlas_controller.SelectItemIconSpriteName (item);
					Item_Result_Name01.text = string.Empty + GameWordingUtility.Get_NormalLocalize (item._name);
                }
                else if(counter == 1)
                {
                    StartCoroutine (atlas_controller.SelectItemIconAtlasFromAssetBundle (item, (x) => {
						Item_Result_Sprite02.atlas = x;
					}));
					Item_Result_Sprite02.spriteName = atlas_controller.SelectItemIconSpriteName (item);
					Item_Result_Name02.text = string.Empty + GameWordingUtility.Get_NormalLocalize (item._name);
                }
                else if(counter == 2)
                {
                    StartCoroutine (atlas_controller.SelectItemIconAtlasFromAssetBundle (item, (x) => {
						Item_Result_Sprite03.atlas = x;
					}));
					Item_Result_Sprite03.spriteName = atlas_controller.SelectItemIconSpriteName (item);
					Item_Result_Name03.text = string.Empty + GameWordingUtility.Get_NormalLocalize (item._name);
                }
				else if(counter == 3)
				{
					StartCoroutine (atlas_controller.SelectItemIconAtlasFromAssetBundle (item, (x) => {
						Item_Result_Sprite04.atlas = x;
					}));
					Item_Result_Sprite04.spriteName = atlas_controller.SelectItemIconSpriteName (item);
					Item_Result_Name04.text = string.Empty + GameWordingUtility.Get_NormalLocalize (item._name);
				}
                counter++;
            }
        }
        // Starts the reveal every time this method is called, whatever the list holds. The number
        // of reveals follows RockBreak_Count, not how many slots were filled here.
        StartCoroutine(EndGameResult());
    }
}
