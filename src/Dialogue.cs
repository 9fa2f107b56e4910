/*
 * Plays scripted, tap-driven dialogue cutscenes, built from NGUI sprites and labels plus NGUI and
 * iTween tweens. Start finds the UI widgets, hides them, picks a scene type from the current scene
 * name and calls InitiateScene, which loads portraits through ChangeSprite and LoadAtlas. On the
 * first Update, the branch for dialogue_scene slides portraits in and starts zero-change iTween
 * tweens whose oncomplete callbacks later call AllowTouch and StoryFlow by name. Each accepted
 * StoryFlow call advances dialogue_num by one and stages that line, and fadeOutText then swaps the
 * text with a short fade. isTouchAlllowed is the shared gate that makes StoryFlow ignore calls
 * while a fade or transition is running.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The component's own gameObject carries the iTween timer tweens, so every oncomplete name
/// ("AllowTouch", "StoryFlow", "fadeInText", "changeScene", "BlackFadeCon") must stay a method on
/// this class. Renaming any of these methods silently breaks the flow, because iTween looks the
/// callback up by its string name.
/// </summary>
public class Dialogue : MonoBehaviour
{
    /// <summary>
    /// Portrait slots that swapSpeaker addresses by number: 1 is Left_Speaker, 2 is Right_Speaker,
    /// 3 is Right_Speaker2 and 4 is Left_Speaker2. Start overwrites each of them with the object it
    /// finds by name, so an assignment made in the Inspector does not survive.
    /// </summary>
    public UISprite Left_Speaker;
    public UISprite Left_Speaker2;
    public UISprite Right_Speaker;
    public UISprite Right_Speaker2;
    /// <summary>
    /// Frame behind the text. Each Update branch fades it in on a delay, and removeAll fades it
    /// back out.
    /// </summary>
    public UISprite Dialogue_Frame;
    public UISprite Next;
    /// <summary>
    /// Scene props used only by the DialogueKey1 lines. InitiateScene fills them by object name in
    /// that scene alone, and StoryFlow changes their sprite names, depth and alpha.
    /// </summary>
    public UISprite Special1;
    public UISprite Special2;
    public UISprite Special3;
    public UISprite Special4;
    /// <summary>
    /// The two labels and the header are found by name in Start. fadeInText copies DialogueName and
    /// DialogueText into CharacterName and Dialogue_Text.
    /// </summary>
    private UILabel CharacterName;
    private UILabel Dialogue_Text;
    private UILabel Event_Header;
    /// <summary>
    /// Full-screen overlay. The opening Update branches fade it to transparent, and BlackFade fades
    /// it back to opaque.
    /// </summary>
    public GameObject Blackfade;
    public int dialogue_num;
    /// <summary>
    /// Holds an int cast of SceneCutsceneType. Start always sets it to Story or Default,
    /// overwriting any Inspector value. A DialogueKey scene therefore needs this field set after
    /// Start and InitiateScene called again, so that the portraits match the scene and the next
    /// Update starts that scene's opening.
    /// </summary>
    public int dialogue_scene;
    /// <summary>
    /// Gate for StoryFlow. AllowTouch and fadeInText set it to true. fadeOutText, the line that
    /// starts the night fade and the final Story line set it to false. A call made while it is
    /// false is dropped, not queued.
    /// </summary>
    public bool isTouchAlllowed;
    /// <summary>
    /// One-shot latch for Update: the first Update after InitiateScene runs one opening branch and
    /// sets this to true, so later frames do nothing.
    /// </summary>
    private bool initiatescene = false;

#region Local Variable (things to change)	
	//Put the string you wish to change here
	private string DialogueText;//bottom left 
    /// <summary>
    /// Name waiting to be shown. A line that sets only DialogueText keeps the speaker from the line
    /// before, because this value persists between StoryFlow calls.
    /// </summary>
    private string DialogueName;//top left 
    /// <summary>
    /// Read once in Start. PlayerPrefs.GetString returns an empty string when the key is absent, so
    /// the player's lines would then have a blank name label.
    /// </summary>
    private string PlayerName;
    private string Class;
    private int checkWeaponUnlock;

	//Atlases loaded so far
    private List<UIAtlas> atlasList;
   
#endregion	
	
    /// <summary>
    /// Widgets are looked up before any alpha is set and before InitiateScene runs, because
    /// InitiateScene and ChangeSprite dereference them.
    /// </summary>
    void Start()
    {
		//initiate story
		isTouchAlllowed = false;
			
        // GameObject.Find returns null for a missing or inactive object, and the GetComponent call
        // on it then throws. That aborts Start before InitiateScene runs.
        Next = (UISprite)GameObject.Find("Next").GetComponent("UISprite");
        Event_Header = (UILabel)GameObject.Find("Event_Header_Label").GetComponent("UILabel");
        Left_Speaker = (UISprite)GameObject.Find("Left_Speaker").GetComponent("UISprite");
        Left_Speaker2 = (UISprite)GameObject.Find("Left_Speaker2").GetComponent("UISprite");
        Right_Speaker = (UISprite)GameObject.Find("Right_Speaker").GetComponent("UISprite");
        Right_Speaker2 = (UISprite)GameObject.Find("Right_Speaker2").GetComponent("UISprite");
        Dialogue_Frame = (UISprite)GameObject.Find("Dialogue_Frame").GetComponent("UISprite");
        CharacterName = (UILabel)GameObject.Find("Character_name").GetComponent("UILabel");
        Dialogue_Text = (UILabel)GameObject.Find("Dialogue_Text").GetComponent("UILabel");
        Blackfade = GameObject.Find("Blackfade");
        // This cache must exist before InitiateScene, because InitiateScene calls ChangeSprite,
        // which calls LoadAtlas and reads this list.
        atlasList = new List<UIAtlas>();
		Left_Speaker.alpha = 0;
		Right_Speaker.alpha = 0;
		Right_Speaker2.alpha = 0;
		Dialogue_Frame.alpha = 0;
		CharacterName.alpha = 0;
		Dialogue_Text.alpha = 0;
		Next.alpha = 0;
        Event_Header.alpha = 0;
		// Labels start empty. fadeOutText compares DialogueName with CharacterName.text, so this
		// empty text is the value that first comparison sees.
		CharacterName.text = string.Empty;
		Dialogue_Text.text = string.Empty;
		PlayerName = PlayerPrefs.GetString("Player_Name");
		
		//Initiate Scene
		if(GameSceneUtility.GetCurrentSceneName() == "Story")
		{
			// The "Story" scene runs the opening Story sequence. Any other scene name falls to
			// Default.
			dialogue_scene = (int)SceneCutsceneType.Story;
		}
		else
		{
			// No Update branch and no InitiateScene case matches Default, so only the player
			// portrait is loaded and nothing starts until dialogue_scene is changed.
			dialogue_scene = (int)SceneCutsceneType.Default;
		}

        // Called last so that the widgets, atlasList and dialogue_scene are all ready. It also
        // clears initiatescene, so the first Update runs the opening for this scene.
        InitiateScene();
    }
    /// <summary>
    /// Runs one opening per InitiateScene. Each branch mixes real fades with zero-change iTween
    /// tweens that only call AllowTouch and StoryFlow when they end. The StoryFlow timer must end
    /// after AllowTouch, or StoryFlow sees isTouchAlllowed false and ignores the call, leaving the
    /// scene waiting for another caller.
    /// </summary>
    void Update()
    {

		//Story Diaglouge
        if (dialogue_scene == (int)SceneCutsceneType.Story && initiatescene == false)
        {
            // The overlay fades from opaque to transparent over 3s after a 2s delay, so the scene
            // is fully visible at 5s.
            TweenAlpha.Begin(Blackfade, 3f, 0).delay = 2;
            // Rotating by 0 changes nothing. The tween only calls AllowTouch after 6s, which opens
            // the gate.
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 3f, "delay", 3.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 5;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 5;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 5.5f;
            initiatescene = true;
        }
		else if(dialogue_scene == (int)SceneCutsceneType.DialogueKey1 && initiatescene == false)
		{
			// Shorter opening with no overlay fade: AllowTouch fires at 2s and StoryFlow at 1.1 +
			// 1 = 2.1s. The portrait appears at 1s and the frame at 1.5s.
			iTween.RotateBy(gameObject ,iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
			iTween.ScaleBy(gameObject,iTween.Hash("x",1f,"time",1f,"delay",1.1f,"oncomplete","StoryFlow"));
			TweenPosition.Begin(Left_Speaker.gameObject ,0.2f, new Vector3(-380, -330, -2)).delay = 1;
			TweenAlpha.Begin(Left_Speaker.gameObject ,0.2f, 1f).delay = 1f;
			TweenAlpha.Begin(Dialogue_Frame.gameObject,0.2f,1f).delay = 1.5f;
			initiatescene = true;
		}
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey2 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 1;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 1.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey3 && initiatescene == false)
        {
            // AllowTouch fires at 2s. With time 1.1 and delay 1.1, the next tween reaches
            // StoryFlow at 2.2s.
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1.1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            // This scene opens on the right portrait rather than the player. The portrait, its
            // alpha and the frame all start at 0.1s.
            TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(360, -330, -2)).delay = 0.1f;
            TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 1f).delay = 0.1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey4 && initiatescene == false)
        {
            // Same timings as the Story opening: the overlay clears between 2s and 5s, AllowTouch
            // fires at 6s and StoryFlow at 6.1s.
            TweenAlpha.Begin(Blackfade, 3f, 0).delay = 2;
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 3f, "delay", 3.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 5;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 5;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 5.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey5 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 0.1f;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 0.1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey6 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            // With time 1 and delay 1.1, this timer calls StoryFlow at 2.1s, just after the
            // AllowTouch timer ends at 2s.
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 0.1f;
            TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 1f).delay = 0.1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey7 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 0.1f;
            TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 1f).delay = 0.1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey8 && initiatescene == false)
        {
            TweenAlpha.Begin(Blackfade, 3f, 0).delay = 2;
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 3f, "delay", 3.1f, "oncomplete", "StoryFlow"));
            // Right-side variant of the long opening. The portrait goes to x 360 at 5s and the
            // frame follows at 5.5s.
            TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(360, -330, -2)).delay = 5;
            TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 1f).delay = 5;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 5.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey9 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            // No portrait is tweened in this opening. Only the frame fades in, at 1.5s, before
            // StoryFlow at 2.1s.
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 1.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey10 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 2, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1f, "delay", 1.1f, "oncomplete", "StoryFlow"));
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 1.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey11 && initiatescene == false)
        {
            TweenAlpha.Begin(Blackfade, 3f, 0).delay = 2;
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 3f, "delay", 3.1f, "oncomplete", "StoryFlow"));
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 5;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 5;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 5.5f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey13 && initiatescene == false)
        {
            // Faster opening: AllowTouch fires at 1s and StoryFlow at 0.1 + 1.1 = 1.2s. The frame
            // appears at 0.1s.
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 1, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1.1f, "delay", 0.1f, "oncomplete", "StoryFlow"));
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey14 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 1, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1.1f, "delay", 0.1f, "oncomplete", "StoryFlow"));
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey15 && initiatescene == false)
        {
            iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 1, "oncomplete", "AllowTouch"));
            iTween.ScaleBy(gameObject, iTween.Hash("x", 1f, "time", 1.1f, "delay", 0.1f, "oncomplete", "StoryFlow"));
            // Same 1s and 1.2s timings, with the player portrait brought forward at 0.1s alongside
            // the frame.
            TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 0.1f;
            TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 1f).delay = 0.1f;
            TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 0.1f;
            initiatescene = true;
        }
    }
	#region InstantiateScene

    //Will swap speakers and initialize dialouge
    public void InitiateScene()
    {
		//Speaker 1 (Player) has switched
		ChangeSprite(Left_Speaker, "Player"+PlayerPrefs.GetString("Hair_Number"),true);
        // Re-arms the one-shot latch so that the next Update runs this scene's opening again. The
        // player sprite name is "Player" plus the saved Hair_Number, and ChangeSprite turns its
        // last two characters into an atlas name.
        initiatescene = false;
        if (dialogue_scene == (int)SceneCutsceneType.Story)
        {
            // Right_Speaker holds the other party in most scenes. Each name passes through
            // ChangeSprite, which picks the atlas and applies the pixel-perfect resize.
            ChangeSprite(Right_Speaker, "Mom", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey1)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
            ChangeSprite(Right_Speaker2, "Bruno", true);
            Special1 = (UISprite)GameObject.Find("Rock(-7,5)").GetComponent("UISprite");
            Special2 = (UISprite)GameObject.Find("Rock(event)").GetComponent("UISprite");
            Special3 = (UISprite)GameObject.Find("Bruno").GetComponent("UISprite");
            Special4 = (UISprite)GameObject.Find("Girl").GetComponent("UISprite");
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey2 || dialogue_scene == (int)SceneCutsceneType.DialogueKey3
                    || dialogue_scene == (int)SceneCutsceneType.DialogueKey4 || dialogue_scene == (int)SceneCutsceneType.DialogueKey8)
        {
            // These scenes share the girl on Right_Speaker and Bruno on Right_Speaker2.
            // swapSpeaker(2) and swapSpeaker(3) bring each of them forward.
            ChangeSprite(Right_Speaker, "Little_girl", true);
            ChangeSprite(Right_Speaker2, "Bruno", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey5)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey6)
        {
            // Three non-player portraits: swapSpeaker 2, 3 and 4 bring forward Lucius, the soldier
            // and the girl.
            ChangeSprite(Right_Speaker, "Lord_lucius", true);
            ChangeSprite(Right_Speaker2, "Soldier", true);
            ChangeSprite(Left_Speaker2, "Little_girl", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey8)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey9)
        {
            // Only Right_Speaker is replaced here. Other slots keep whatever sprite they already
            // had.
            ChangeSprite(Right_Speaker, "Ninja_Turtle_Gank", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey10)
        {
            ChangeSprite(Right_Speaker, "Ninja_Turtle_Gank", true);
            ChangeSprite(Left_Speaker2, "Little_girl", true);
        }
            else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey11)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey12)
        {
            ChangeSprite(Left_Speaker2, "Little_girl", true);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey13)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
            // With isPerfect false, MakePixelPerfect and the 1.5x enlargement are skipped, and the
            // next line sets the scale to zero so the portrait has no size.
            ChangeSprite(Right_Speaker2, "Fairy", false);
            Right_Speaker2.transform.localScale = new Vector3(0, 0, 0);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey14)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
            ChangeSprite(Right_Speaker2, "Fairy", false);
            Right_Speaker2.transform.localScale = new Vector3(0, 0, 0);
        }
        else if (dialogue_scene == (int)SceneCutsceneType.DialogueKey15)
        {
            ChangeSprite(Right_Speaker, "Little_girl", true);
            ChangeSprite(Right_Speaker2, "Elora", true);
			ChangeSprite(Left_Speaker2, "Little_girl", true);
            // Right_Speaker is given zero scale here, while Elora on Right_Speaker2 and the girl
            // on Left_Speaker2 keep their pixel-perfect size.
            Right_Speaker.transform.localScale = new Vector3(0, 0, 0);
        }
    }
	#endregion
    /// <summary>
    /// Ends a scene visually: every portrait slides to its inactive x and every UI widget fades to
    /// 0 over 0.2s. It leaves isTouchAlllowed unchanged, so a later StoryFlow call still increments
    /// dialogue_num but matches no line.
    /// </summary>
    private void removeAll()
    {
        // Right 400, right2 360, left -400 and left2 -300 are the same inactive positions
        // swapSpeaker uses, so a later swapSpeaker call moves nothing unexpectedly.
        TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(400, -330, -2)).delay = 0;
        TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 0).delay = 0;
        TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(360, -330, 0)).delay = 0;
        TweenAlpha.Begin(Right_Speaker2.gameObject, 0.2f, 0).delay = 0;
        TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-400, -330, -2)).delay = 0;
        TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 0).delay = 0;
        TweenPosition.Begin(Left_Speaker2.gameObject, 0.2f, new Vector3(-300, -330, -1)).delay = 0;
        TweenAlpha.Begin(Left_Speaker2.gameObject, 0.2f, 0).delay = 0;
        TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 0).delay = 0;
        TweenAlpha.Begin(CharacterName.gameObject, 0.2f, 0).delay = 0;
        TweenAlpha.Begin(Dialogue_Text.gameObject, 0.2f, 0).delay = 0;
        TweenAlpha.Begin(Next.gameObject, 0.2f, 0).delay = 0;
    }
    /// <summary>
    /// Reached only through iTween oncomplete callbacks sent by name from Update and BlackFadeCon.
    /// </summary>
    void AllowTouch()
    {
        // Setting this to true is what lets the StoryFlow callback that follows shortly afterwards
        // show its line.
        isTouchAlllowed = true;
    }

	#region Dialogue Flow
	//Main Calling calling function
    public void StoryFlow()
    {
		// Every scene branch needs the gate open. A rejected call returns without touching
		// dialogue_num, so the same line is requested again on the next accepted call.
		if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.Story)
		{
            // Incremented before the comparisons, so each accepted call matches exactly one case,
            // for example 0 becomes 1 on the first call. Because the checks are separate ifs, a
            // number with no case simply shows nothing new.
            dialogue_num++;
            if (dialogue_num == 1)//first dialouge
			{
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
				
                CharacterName.text = PlayerName;
                Dialogue_Text.text = "(Alright! Today is the day! I will become a Soldier just like my father.)";
            }
            if (dialogue_num == 2)
            {
                // DialogueName is set even for the same speaker. fadeOutText then finds it equal
                // to CharacterName.text and keeps the name visible instead of flickering it.
                DialogueName = PlayerName;
                DialogueText = "(I have to be at the castle within 2 days...Sam's dad already told me the direction. I hope I will get there in time. This should be easy, hehe.)";
				
				fadeOutText();

            }
            if (dialogue_num == 3)
            {
                DialogueText = "Mother! I'll be staying over at Sam's house for 3-4 days. We are just gonna do some fishing so don't worry about me.";
				fadeOutText();
            }
            if (dialogue_num == 4)
            {
                // Highlights Right_Speaker (Mom) and dims the player before the name changes.
                swapSpeaker(2);
                DialogueName = "Mom";
                DialogueText = "Alright sweety. Have a safe trip.";
				
                fadeOutText();
            }

            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Yes! She fell for it, woohoo! I'm such a genius.)";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(2);
                DialogueName = "Mom";
                DialogueText = "Oh, don't forget to bring your sword and shield.";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Yep, I did! Prepare since last night. I'm going to the cast....";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                // A short shake of the player portrait through iTween. The text below keeps the
                // same speaker.
                iTween.ShakePosition(Left_Speaker.gameObject, iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0), "time", 0.5f, "easetype", iTween.EaseType.linear));
                DialogueName = PlayerName;
                DialogueText = "(Oh crap! I forgot)";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(2);
                DialogueName = "Mom";
                DialogueText = "I knew it! I talk to Sam's father this morning at the market.";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                // Bracketed hex tags are NGUI label color markup, and [-] ends the color. They
                // render as colored words, not literal text.
                DialogueText = "He said he's so busy working on monster hunting jobs lately plus people are saying that [FF2415]Bruno the Troll[-] are walking around [23f259]Pinewood[-] capturing little girls and eat them. There's no way he can take you for fishing.";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Awww mother...";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(2);
                DialogueName = "Mom";
                DialogueText = "Do not speak. Still want to be a Soldier, eh? I told you many times not to go there.";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                DialogueText = "Your father has been killed by monsters and you STILL want to be a Soldier to go fight more of them?";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                DialogueText = "Put back your belonging at once and go cut some woods as your punishment, young man.";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Yes, mother... (Blast! My plan is ruined.)";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                removeAll();
                BlackFade("Later that night...", string.Empty);
				isTouchAlllowed = false;
            }
            
            if (dialogue_num == 17)
            {
                DialogueName = PlayerName;
                DialogueText = "(Alright... mother is asleep. Time to get out of here quickly.)";
                fadeOutText();
            }

            if (dialogue_num == 18)
            {
                DialogueText = "(Sam's father said that I have travel through [23f259]Pinewood[-] to reach [00ffff]Karakondjul Village[-] then we'll discuss this matter later.)";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                DialogueText = "(Sword...shield...great condition, should along potions in case of rough situations along the way.)";
                fadeOutText();
            }
            if (dialogue_num == 20)
            {
                DialogueText =
                    "(Father died before I was born but I'm proud of who he was. I want to be just like him. Sorry mother that I have to leave like this.)";
                    fadeOutText();
            }
            if (dialogue_num == 21)
            {
                // The player portrait alone slides off and fades, while Mom stays, so the exit
                // line plays with the right side only.
                TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-400, -330, -2)).delay = 0;
                TweenAlpha.Begin(Left_Speaker.gameObject, 0.2f, 0).delay = 0;

                DialogueName = string.Empty;
                DialogueText = "[" + PlayerName + " has Exit the house]";
                fadeOutText();
    			
            }
            if (dialogue_num == 22)
            {
                DialogueName = "Mom";
                // Mom is brought forward and set to full color directly rather than through
                // swapSpeaker, which would also move the player portrait that has just left.
                TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(380, -330, -2)).delay = 0;
                TweenColor.Begin(Right_Speaker.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
                DialogueText = "(...)";
                fadeOutText();
            }
            if (dialogue_num == 23)
            {
                removeAll();
                // Records in PlayerPrefs that this opening is done. BlackFade with an empty header
                // then loads "Class_select" 4s later, once the screen is black.
                PlayerPrefs.SetInt("DoneCreateCharacter",1);
                BlackFade(string.Empty, "Class_select");
				// The gate is closed so that no further StoryFlow call can run while the scene
				// change is pending.
				isTouchAlllowed = false;
            }
		}
		#region DialogueKey1 ~ Fight Bruno
		//player encounter the Boss Monster - Bruno! 1st fight
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey1)
		{
            dialogue_num++;
            if (dialogue_num == 1)
			{
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
				
                CharacterName.text = PlayerName;
                // In this scene the first line is the player's, so the name label is set straight
                // to PlayerName.
                Dialogue_Text.text = "He... Hey! What the heck is that?? It's so hugh.. I should leave it alone.";
			}
            if (dialogue_num == 2)
            {
                DialogueName = PlayerName;
                DialogueText = "Wait, there’s a little girl with it! That might be Bruno the troll that mother was talking about.";
                // The props change at the moment the girl is noticed. Special4's depth of 10
                // places it in front of NGUI widgets with a lower depth.
                Special3.spriteName = "Boss_figure_bruno_front";
                Special4.spriteName = "NPC_girl_front";
                Special4.depth = 10;
                fadeOutText();
            }
			if (dialogue_num == 3)
			{
                // Slot 3 is Right_Speaker2, which InitiateScene loaded as Bruno for this scene.
                swapSpeaker(3);
				DialogueName = "Bruno";
				DialogueText = "You! Little brat... what are you doing here? I might as well just eat you.";
				fadeOutText();
			}
            if (dialogue_num == 4)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Oh no! I’m spotted.)";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                DialogueName = PlayerName;
                DialogueText = "Ah, I’ll be on my way now. Have a good day.";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                // Slot 2 is Right_Speaker, which holds the girl here.
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Waaa, you imbecile! You are not going to save me!?";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "Quiet, you little brat! Mommy loves the taste of little girls. She said they will make her skin smooth and bright. Wouldn’t have to go to Korea for any surgery, haha! Ohhh, she would love me for this!";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Wait a minute, I’m going to be in a royal army. I can’t run away from this retarded troll.)";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                DialogueText = "Hey! You baby troll! Release the girl if you don’t want to get hurt.";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Waaaa, Save meeee. T_T";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "Don’t get in my way. Stay where you are!";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                DialogueName = string.Empty;
                DialogueText = "[Bruno smashes the stone with his weapon. The stone fell and blocks the path.]";
                fadeOutText();
                // Shakes the object named "Camera" for 1.5s as the stone falls, while the stone
                // prop switches sprite and the second rock prop becomes visible.
                iTween.ShakePosition(GameObject.Find("Camera"), iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 1.5f));
                Special1.spriteName = "stone_02";
                Special2.alpha = 1;
            }
            if (dialogue_num == 13)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Hey, wait! You cheater! Where do you think you are going?";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "So long, loserrrr.";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Waaa, save meeee. I don’t want to be eaten!";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                // Both right portraits leave, and the two map props fade 0.3s later, so the captor
                // and the girl disappear together.
                TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(400, -330, -2)).delay = 0;
                TweenAlpha.Begin(Right_Speaker.gameObject, 0.2f, 0).delay = 0;
                TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(360, -330, -1)).delay = 0;
                TweenAlpha.Begin(Right_Speaker2.gameObject, 0.2f, 0).delay = 0;
                TweenAlpha.Begin(Special3.gameObject, 0.2f, 0).delay = 0.3f;
                TweenAlpha.Begin(Special4.gameObject, 0.2f, 0).delay = 0.3f;
                DialogueName = string.Empty;
                DialogueText = "[Bruno takes a little girl away.]";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                // The player portrait is restored directly. Using swapSpeaker(1) would also tween
                // the now-hidden right portraits.
                TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 0;
                TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
                DialogueName = PlayerName;
                DialogueText = "(All she does is crying. May be I should just leave her.)";
                fadeOutText();
            }
            if (dialogue_num == 18)
            {
                DialogueText = "Don’t worry, girl. I’m coming to save you. Just hold on!";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                // Ends the scene. Input stays open after this, so extra StoryFlow calls only
                // increment dialogue_num and show nothing.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey2 ~ Free Girl from Bruno
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey2)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                Dialogue_Text.text = "I've been searching for that little kid for so long. Wonder if she got eaten by that troll.";
            }
            if (dialogue_num == 2)
            {
                DialogueName = PlayerName;
                DialogueText = "Wait, that's her! Found them!!";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                DialogueText = "Think.. How can I help her!";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueText = "(Looks like he is sleeping.)";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Wahhhh I don't wan't to be eaten. Let me gooo";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueText = "All these people are so mean to me.";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(She still crying.)";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueText = "Wait for me kiddo. I'm coming for ya.";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                // Same ending as the other scenes: everything fades, and later calls find no
                // matching line.
                removeAll();
            }
			}
		#endregion
		#region DialougeKey3 ~ Bruno Lose, Entering Pinewood
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey3)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
				// This scene opens on the girl, not the player, so her name goes straight to the
				// label.
				CharacterName.text = "Little girl";
                Dialogue_Text.text = "You came back for me!!";
                TweenColor.Begin(Right_Speaker.gameObject, 0f, new Color(1f, 1f, 1f, 1f));
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Shuuu... Be quiet. You  will wake him up.";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                // Slot 3 brings Bruno (Right_Speaker2) forward while the girl and the player are
                // dimmed.
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "Grrrr... zzzzzzzZZZZZ";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Waaaa... Hurry up. Let me go! I can't breath.";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "I said shut up!!";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "Hmmmm!!";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                DialogueName = string.Empty;
                DialogueText = "[Bruno wakes up.]";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueName = "Bruno";
                DialogueText = "What's going on in this town!?";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Looks like I have to fight now.)";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "I came here to kick your ass! Come on, little baby troll.";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                // Clears the stage before whatever follows this exchange.
                removeAll();
            }
		}
		#endregion
		#region DialogueKey4
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey4)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                // The player opens this scene, so the label is written directly.
                Dialogue_Text.text = "Hand over the girl now!";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                DialogueText = "Waaa Let me go!!";
                fadeOutText();
            }
			if (dialogue_num == 3)
			{
				swapSpeaker(3);
				DialogueName = "Bruno";
				DialogueText = "Waaaa it's hurt! Very hurt, I'll tell mommy";
				fadeOutText();
			}
            if (dialogue_num == 4)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(These guys are so annoying...)";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                DialogueText = "Alright... I will not hurt you. Just hand over the girl and give me your word that you will not kidnap anymore kids.";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(3);
                DialogueName = "Bruno";
                DialogueText = "Waaaa!! I promise I will not do it again(hiccup). You can have the girl. I will go back to hug my mommy.";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Ok... Be a good boy.";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueText = "Don't cry too much, you fatty.";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                // Bruno slides out and fades to 0. Later swapSpeaker calls skip Right_Speaker2
                // once its alpha is 0, so he is not tinted back into view.
                TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(340, -330, -1)).delay = 0;
                TweenAlpha.Begin(Right_Speaker2.gameObject, 0.2f, 0).delay = 0;
                DialogueName = string.Empty;
                DialogueText = "[Bruno has walk away]";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Now kid, please tell me. Who are you and where are you from?";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(2);
                DialogueName = "Little girl";
                // From here on the girl is named Ashly in the label, though the portrait is still
                // the same "Little_girl" sprite on Right_Speaker.
                DialogueText = "My name is Ashly.. I'm from village [00ffff]Karakondjul Village[-].";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Ok Ashly.. so what are you doing in [00ffff]Sleeping Forest-].";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText =
                "My mom is sick and my dad guards the Castle, My grandpa is not well so I have decided to come out for the herb alone.";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                DialogueText = "I was walking around then that stupid troll kidnapped me!";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Well Ashly, you are safe now. So your dad is a soldier guarding the Castle right?";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                DialogueText = "I'm heading there to sign as a soldier. Do you know how to get there.";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Yep, my dad is a soldier...so was my grandpa long time ago so he should know how to get there.";
                fadeOutText();

            }
            if (dialogue_num == 18)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "That's great! I promise I will help you find that herb. Then we go see your grandpa alright?";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Yayyy!! Let's go!";
                fadeOutText();
            }
            if (dialogue_num == 20)
            {
                // The last line of this scene hides every widget.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey5 ~ Going Through Sleeping Forest
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey5)
		{
			// Logs the count before it is incremented, so the first call prints 0.
			Debug.Log("num:" + dialogue_num);
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                // The opening line is the player's and is written directly.
                Dialogue_Text.text = "This is sleeping forest";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Yes there is a herb";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "im getting sleepy";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "help me now!";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "just kidding";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueText = "I heard from the villager";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "I also heard that";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Sounds Interesting";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "I don't want to";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Ok Let's go";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                // Ends this scene by hiding everything.
                removeAll();
            }
        }
		#endregion
		#region DialougeKey6 ~ Fight KNIGHT
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey6)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                // Lucius speaks first, with Right_Speaker already lit by its opening tween.
                CharacterName.text = "Lord Lucius";
                Dialogue_Text.text = "This one not gonna be easy";
            }
            if (dialogue_num == 2)
            {
                DialogueText = "You two go that way.";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                // Slot 3 is Right_Speaker2, loaded as the soldier for this scene.
                swapSpeaker(3);
                DialogueName = "Soldier";
                DialogueText = "Yes sir!";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                // Slot 4 is Left_Speaker2, the girl. swapSpeaker(4) moves it to its front x of
                // -280 and dims the rest.
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "hey..those guys dress like a soldier";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Seriously!";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                DialogueText = "(Woah is that a soldier uniform!)";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueText = "Heyyyy Mr.Knight";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "Hmm? who are you?";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "I came from 'Leafside Village' i dream to be a soldier";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                DialogueText = "Can you help me please?";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "Hahahahaha so funny";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "But!";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "This is not for kid";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Mean Knight!";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Oh no! i dont want to go home)";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                DialogueName = string.Empty;
                // Narration uses an empty name: fadeOutText fades the old name out, and fadeInText
                // writes the empty string.
                DialogueText = "[" + PlayerName + " hold the pendant]";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                DialogueName = PlayerName;
                DialogueText = "(Father what should I do...)";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "(Hey...That Pandent)";
                fadeOutText();
            }
            if (dialogue_num == 18)
            {
                DialogueText = "(I should test this guy)";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "Alright alright... Let me test you";
                fadeOutText();
            }
            if (dialogue_num == 20)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Yayy! what do i have to do now?";
                fadeOutText();
            }
            if (dialogue_num == 21)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "Come fight me";
                fadeOutText();
            }
            if (dialogue_num == 22)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Whatttt!!! seriously";
                fadeOutText();
            }
            if (dialogue_num == 23)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Hit him now!!";
                fadeOutText();
            }
            if (dialogue_num == 24)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "Don't be scared now";
                fadeOutText();
            }
            if (dialogue_num == 26)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Let's fight!";
                fadeOutText();
            }
            if (dialogue_num == 27)
            {
                // Hides everything after the closing line.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey7 ~ Original Lucius
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey7)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = "Lord Lucius";
                // Lucius opens this scene, and his name goes straight to the label.
                Dialogue_Text.text = "You are too easy";
            }
            if (dialogue_num == 2)
            {
                DialogueText = "(Just a normal kid. waste my time)";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Wait! let's fight again!";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "I have a mission bye now";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(2);
                DialogueName = "Lord Lucius";
                DialogueText = "I have a mission bye now";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                // Right_Speaker2 slides out and fades, so later swapSpeaker calls leave it hidden.
                TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(340, -330, -1)).delay = 0;
                TweenAlpha.Begin(Right_Speaker2.gameObject, 0.2f, 0).delay = 0;
                DialogueName = string.Empty;
                DialogueText = "[Lucius has walk away]";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Damn it!";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueText = "Let's go Ashly!";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Let's go!";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                // Ends the scene by hiding every widget.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey8
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey8)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                // The player opens this scene. The girl then speaks through slot 4, Left_Speaker2.
                Dialogue_Text.text = "we walk for so long";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Actually i don't know he he he";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "What! you don't know?";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Waa please don't get mad";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(Oops)";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueText = "Ok i get it, let's find it then";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "*smile* I heard drom the doctor that we gonna need 'Iggdrasil Tear'";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Whatever, hope we find it soon.";
                fadeOutText();
            }
        }
		#endregion
		#region DialogueKey9
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey9)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                // The name label is written directly here. The following steps set DialogueName,
                // which fadeInText writes to the label after each fade.
                CharacterName.text = "Raffy";
                Dialogue_Text.text = "Angryyyy Angryyyy";
            }
            if (dialogue_num == 2)
            {
                // From here each line sets its own name, and several names share the one
                // Right_Speaker portrait.
                DialogueName = "Mikey";
                DialogueText = "we will find who did this to the forest";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                DialogueName = "Raffy";
                DialogueText = "Angryyyy Angryyyy";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueName = "Leo";
                DialogueText = "he hey...";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                DialogueName = "Mikey";
                DialogueText = "i will not forgive you!";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueName = "Leo";
                DialogueText = "Guys, be easy";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                DialogueName = "Raffy";
                DialogueText = "Angryyyy Angryyyy";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueName = "Donny";
                DialogueText = "..zzzZZZzzZzZZZzz..";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                // Narration brings the player forward while the name label is cleared.
                DialogueName = string.Empty;
                swapSpeaker(1);
                DialogueText = "[" + PlayerName + " show up]";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                // A combined name for a group line. The label just shows the whole string.
                DialogueName = "Raffy & Leo & Mikey";
                swapSpeaker(2);
                DialogueText = "[!!!!!!!!!]";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                DialogueName = PlayerName;
                swapSpeaker(1);
                DialogueText = "Ar... Hello!";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                DialogueName = "Mikey";
                swapSpeaker(2);
                DialogueText = "It's you who destroy the forest!";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                DialogueName = PlayerName;
                swapSpeaker(1);
                DialogueText = "Hey wait. I just want to ask";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                DialogueName = "Mikey";
                swapSpeaker(2);
                DialogueText = "Silent!";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                DialogueText = "I will make you pay!";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                DialogueName = "Raffy";
                DialogueText = "Angryyyy Angryyyy!";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                DialogueName = "Leo";
                DialogueText = "Take it easy guys!";
                fadeOutText();
            }
            if (dialogue_num == 18)
            {
                // Clears the stage after the last line.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey10
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey10)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = "Mikey";
                // The name label is set directly for the first speaker, as in the other scenes.
                Dialogue_Text.text = "Go on! get rid of us";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "I'm not a bad person";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                swapSpeaker(2);
                DialogueName = "Mikey";
                DialogueText = "I'm not a bad person";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueText = "(or this is his plan to eliminate us!)";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "(or this is his plan to eliminate us!)";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                // Slot 4 is Left_Speaker2, which InitiateScene loaded with the girl for this
                // scene.
                swapSpeaker(4);
                DialogueName = "Ashley";
                DialogueText = "Really Mr turtle";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(2);
                DialogueName = "Raffy & Leo & Mikey";
                DialogueText = "***Blush***(Wow she is an angel)";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                DialogueName = "Mikey";
                DialogueText = "ahem!.. ok i trust you";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Are you serious!?";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(2);
                DialogueName = "Leo";
                DialogueText = "it's just a legend";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "sigh...";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(2);
                DialogueName = "Mikey";
                DialogueText = "alright i'm sorry";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                DialogueName = "Donny";
                DialogueText = "...zzZZZzZZZZZz...";
                fadeOutText();
            }
        }
		#endregion
		#region DialogueKey11
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey11)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                // The player opens this scene. Slot 2, Right_Speaker, holds the girl here.
                Dialogue_Text.text = "Ughh..(Damn it, i still hurt from that knight attack)";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(2);
                DialogueName = "Ashley";
                DialogueText = "hey... are you alright?";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "I'm fine";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(2);
                DialogueName = "Ashley";
                DialogueText = "You still screaming";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "i smell something";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(2);
                DialogueName = "Ashley";
                DialogueText = "yes it is disgusting";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "shhhh! be quiet";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(2);
                DialogueName = "Ashley";
                DialogueText = "What is it! we are in a hurry";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "i think a saw a source of the smell";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(2);
                DialogueName = "Ashley";
                DialogueText = "Eh!! is that a 'Baraku'?";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                DialogueText = "i think we should just leave it there";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "we are gonna be richh!!!";
                fadeOutText();
            }
        }
		#endregion
		#region dialogueKey12
		else if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey12)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = "Ashley";
                // The first speaker's name is written straight to the label.
                Dialogue_Text.text = "Ekkkk! Why is the wood all messed up!?";
            }
			if (dialogue_num == 2)
			{
                swapSpeaker(1);
                DialogueName = PlayerName;
				DialogueText = "This sure is not by an ordinary monster. It must be a hugh one!";
				fadeOutText();
			}
            if (dialogue_num == 3)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Waaa! I'm scared!!! Please protect me!!";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueText = "Let's find the herb and hurry back to my village.";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Exactly, We need to hurry up. By the way, the herb you are looking for.. what does it look like?";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Hehehe... Truthfully, I donn't know how it looks like.";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                DialogueText =
                    "But I heard the doctor talked to my grandpa that he needed Yggdrasil Tear to make the cure.";
                fadeOutText();
            }
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText =
                    "Ok, don't worry. We will find the way and I will take you back to the village safely.";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                DialogueText = "But we need to be more careful. Stay close to me, Ashly";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Okay.";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText =
                    "(By the way... This is really scary. Whatever did this must be very aggressive. What actually cost this? I wonder...)";
                fadeOutText();
                
            }
            if (dialogue_num == 12)
            {
                // The final line hides every widget.
                removeAll();
            }
		}
		#endregion
		#region DialgoueKey13 ~ CALL ELORA
		// This is a separate if rather than an else-if, so it is checked even after an earlier
		// branch ran. Because dialogue_scene holds one value, at most one branch still runs per
		// call.
		if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey13)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = "Fairy";
                // The first line is attributed to the fairy, whose portrait InitiateScene set to
                // zero scale.
                Dialogue_Text.text = "Please.... Help...";
            }
            if (dialogue_num == 2)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Hey.. that's a Fairy!";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                DialogueText = "What is going on? Why is the forest so wrecked?";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Wowwwwww, a Fairy!!! She is sooo cute.I LOVE FAIRY. > <";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Not now, Ashly!";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                // Slot 3 is Right_Speaker2, the fairy portrait in this scene.
                swapSpeaker(3);
                DialogueName = "Fairy";
                DialogueText = "...Yggdrasil... is furious...";
                fadeOutText();
            }
            if (dialogue_num == 7)
            {
                DialogueText = "...Those Kallikantzaros are gone...";
                fadeOutText();
            }
            
            if (dialogue_num == 8)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Hey I can't understand what you are saying. Drink this, it will make you feel better.";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                DialogueName = string.Empty;
                // A narration line with an empty speaker name, like the other bracketed lines.
                DialogueText = "[" + PlayerName + " gave Fairy a potion";
                fadeOutText();
            }
            if (dialogue_num == 10)
            {
                swapSpeaker(3);
                DialogueName = "Fairy";
                DialogueText = "Thank you. I'm feeling better now. Please stop [FF2415]Guardian Elora[-]. She is out of control.";
                fadeOutText();
            }
            if (dialogue_num == 11)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Why does [FF2415]Elora[-] hurt those wild animals? Isn't she a guardian?";
                fadeOutText();
            }
            if (dialogue_num == 12)
            {
                swapSpeaker(3);
                DialogueName = "Fairy";
                DialogueText = "[FF2415]Elora[-] is a guardian born from Seed of Yggdrasil.";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                DialogueText = "Couple of days ago, there were the [FF2415]Kallikantzaros[-] invading Sleeping Forest. They tried to saw the root of Yggdrasil for a medication";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                DialogueText = "They believe that if they drink Yggdrasil Juice, they will be immortal.";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                DialogueText = "Ygdrasil was so mad so she created a seed that form a guardian to drive away those [FF2415]Kallikantzaros[-].";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                DialogueText = "But the distressful mind turns the seed to become a pure hate.";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                DialogueText = "[FF2415]Guardian Elora[-] became enraged and attack everything. Yggdrasil is in bad condition right at this moment.";
                fadeOutText();
            }
            if (dialogue_num == 18)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "This is awful! We need to stop [FF2415]Elora[-].";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                swapSpeaker(2);
                DialogueName = "Ashly";
                DialogueText = "Come on! Let's stop [FF2415]Elora[-].";
                fadeOutText();
            }
            if (dialogue_num == 20)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Fairy, lead us the way!";
                fadeOutText();
            }
            if (dialogue_num == 21)
            {
                swapSpeaker(3);
                DialogueName = "Fairy";
                DialogueText = "Follow me, it's not far from here.";
                fadeOutText();
            }
            if (dialogue_num == 22)
            {
                // Hides everything after the fairy's last line.
                removeAll();
            }
        }
		#endregion
		#region DialogueKey14 ~ Fight ELORA
		//Boss Fight Elora
		if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey14)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = "Fairy";
                // The opening line is set directly. The next lines change only the name and keep
                // the same lit portrait.
                Dialogue_Text.text = "Please Stop [FF2415]Elora[-]!!.";
            }
            if (dialogue_num == 2)
            {
                // No swapSpeaker call here, so whichever portrait is lit stays lit while the name
                // label changes.
                DialogueName = "Yggdrasil";
                DialogueText = "Do... Not... Hurt... My... Child...";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                DialogueName = string.Empty;
                DialogueText = "[[FF2415]Elora[-] continues to attack Yggdrasil]";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueName = "Yggdrasil";
                DialogueText = "Arghhh....!!";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                DialogueName = "Fairy";
                DialogueText = "Oh no!! Please stop!";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Sorry, Yggdrasil but looks like I'll have to stop her myself";
                fadeOutText();
            }

            if (dialogue_num == 7)
            {
                // Ends the fight lead-in by hiding all widgets.
                removeAll();
            }
		}
		#endregion
		#region DialogueKey15 ~ Bless Yggdrasil
		//Bless Stage
		if (isTouchAlllowed == true && dialogue_scene == (int)SceneCutsceneType.DialogueKey15)
		{
            dialogue_num++;
            if (dialogue_num == 1)
            {
                TweenAlpha.Begin(Next.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(CharacterName.gameObject, 0.35f, 1f);
                TweenAlpha.Begin(Dialogue_Text.gameObject, 0.35f, 1f);
                CharacterName.text = PlayerName;
                // The player opens this scene. Elora (slot 3) and the girl (slot 4) speak next.
                Dialogue_Text.text = "It's over!";
            }
            if (dialogue_num == 2)
            {
                // Slot 3 is Right_Speaker2, loaded with the "Elora" sprite in InitiateScene.
                swapSpeaker(3);
                DialogueName = "Elora";
                DialogueText = "...Arghhh Mother!!...";
                fadeOutText();
            }
            if (dialogue_num == 3)
            {
                DialogueName = "Elora";
                DialogueText = "...I am Sorry...";
                fadeOutText();
            }
            if (dialogue_num == 4)
            {
                DialogueText = "...I did not mean to hurt you...";
                fadeOutText();
            }
            if (dialogue_num == 5)
            {
                // Slot 2 is Right_Speaker, which InitiateScene gave zero scale for this scene.
                // Later lines send the fairy and Yggdrasil through this slot.
                swapSpeaker(2);
                DialogueName = "Fairy";
                DialogueText = "Looks like Elora's mind has been cleaned. How did this happen !!?";
                fadeOutText();
            }
            if (dialogue_num == 6)
            {
                DialogueName = string.Empty;
                DialogueText = "[Your ring glows.]";
                fadeOutText();
				
            }
			if (dialogue_num == 7)
			{
                swapSpeaker(1);
				DialogueName = PlayerName;
				DialogueText = "(What happens to my ring??)";
				fadeOutText();
			}
            if (dialogue_num == 8)
            {
                swapSpeaker(2);
                DialogueName = "Yggdrasil";
                DialogueText = "No, my child. It is my fault. I let the darkness overcome my mind. I will heal you now.";
                fadeOutText();
            }
            if (dialogue_num == 9)
            {
                swapSpeaker(3);
                DialogueName = "Elora";
                DialogueText = "No, mother. It is too late... I am passing away.";
                fadeOutText();
            }
			if (dialogue_num == 10)
			{
                swapSpeaker(4);
				DialogueName = "Ashly";
				DialogueText = "Please don't die..";
				fadeOutText();
			}
			if (dialogue_num == 11)
			{
                swapSpeaker(3);
				DialogueName = "Elora";
				DialogueText = "If I have a chance, I would like to do positive things for this world.";
				fadeOutText();
			}
            if (dialogue_num == 12)
            {
                DialogueText = "Farewell, mother...";
                fadeOutText();
            }
            if (dialogue_num == 13)
            {
                DialogueName = string.Empty;
                // Elora's slot slides to x 340 and fades. With its alpha at 0, later swapSpeaker
                // calls skip it.
                TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(340, -330, -1)).delay = 0;
                TweenAlpha.Begin(Right_Speaker2.gameObject, 0.2f, 0).delay = 0;
                DialogueText = "[Elora rested in peace.]";
                fadeOutText();
            }
            if (dialogue_num == 14)
            {
                DialogueName = "Yggdrasil";
                DialogueText = "My child... I am sorry. Your life is brief. My remorse is unbearable.";
                fadeOutText();
            }
            if (dialogue_num == 15)
            {
                DialogueText = "This act of foolishness will not be repeated. I promise.";
                fadeOutText();
            }
            if (dialogue_num == 16)
            {
                DialogueName = string.Empty;
                DialogueText = "[Greenish Tear drops down from Yggdrasil Tree.]";
                fadeOutText();
            }
            if (dialogue_num == 17)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "That... That is Yggdrasil Tear";
                fadeOutText();
            }
            if (dialogue_num == 18)
            {
                swapSpeaker(2);
                DialogueName = "Fairy";
                DialogueText = "Yggdrasil Tear can heal any illness. Please take it. It will useful when the time comes.";
                fadeOutText();
            }
            if (dialogue_num == 19)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Thank you so much, Fairy. My mom is very sick. This should help.";
                fadeOutText();
            }
			if (dialogue_num == 20)
			{
                swapSpeaker(1);
				DialogueName = PlayerName;
				DialogueText = "Yggdrasil, I'm so sorry for your lost. If there is anything I can help, please tell me.";
				fadeOutText();
			}
			if (dialogue_num == 21)
			{
                swapSpeaker(2);
				DialogueName = "Yggdrasil";
				DialogueText = "I do not want those [FF2415]Kallikantzaros[-] causing anymore trouble. Please stop them.";
				fadeOutText();
			}
            if (dialogue_num == 22)
            {
                swapSpeaker(1);
                DialogueName = PlayerName;
                DialogueText = "Okay, I have to go help Ashly's mom.";
                fadeOutText();
            }
            if (dialogue_num == 23)
            {
                swapSpeaker(2);
                DialogueName = "Iggdrasil";
                DialogueText = "Bless you, Phoenix.";
                fadeOutText();
            }
            if (dialogue_num == 24)
            {
                DialogueName = string.Empty;
                DialogueText = "[Yggdrasil and Fairy Faded away.]";
                fadeOutText();
            }
            if (dialogue_num == 25)
            {
                swapSpeaker(2);
                DialogueName = PlayerName;
                DialogueText = "(Eh!? What did she just call me?)";
                fadeOutText();
            }
            if (dialogue_num == 26)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "Hey! Hurry up. Let's go back to my village!";
                fadeOutText();
            }
            if (dialogue_num == 27)
            {
                swapSpeaker(2);
                DialogueName = PlayerName;
                DialogueText = "Oh, alright then. Let's go.";
                fadeOutText();
            }
            if (dialogue_num == 28)
            {
                swapSpeaker(4);
                DialogueName = "Ashly";
                DialogueText = "*Smile :)";
                fadeOutText();
            }
			if (dialogue_num == 29)
			{
				// The last line hides every widget, and further calls show nothing.
				removeAll();
			}
		}
		#endregion
    }
	#endregion
	
	#region Helper Function
	//The type in SwapSpeaker serve its purpose to match images in the scene
    //remove speakers and re-place him on right position
    void swapSpeaker(int num)
    {
      // Number 1 brings Left_Speaker forward to x -380 in full color. Each other slot is dimmed to
      // grey with alpha 0.9 and moved to its inactive x, but only if its alpha is not 0. Without
      // that check the 0.9-alpha color tween would reveal a hidden portrait. A num outside 1 to 4
      // does nothing.
      if (num == 1)
        {
			TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330,-2)).delay = 0;
			TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
			if(Right_Speaker.alpha != 0)
			{
            	// The inactive right position, 400, sits 20 units outward from the front position
            	// of 380 used by slot 2.
            	TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(400, -330,-2)).delay = 0;
				TweenColor.Begin(Right_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
			if(Right_Speaker2.alpha != 0)
			{
	            TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(360, -330, 0)).delay = 0;
				TweenColor.Begin(Right_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
			if(Left_Speaker2.alpha != 0)
			{
            	TweenPosition.Begin(Left_Speaker2.gameObject, 0.2f, new Vector3(-300, -330, -1)).delay = 0;
				TweenColor.Begin(Left_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
        }
        else if (num == 2)
        {
			// Slot 2 always dims Left_Speaker and lights Right_Speaker with no alpha check, so
			// both end up visible even if either was hidden.
			TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-400, -330, -2)).delay = 0;
			TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
            TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(380, -330, -2)).delay = 0;
			TweenColor.Begin(Right_Speaker.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
			if(Right_Speaker2.alpha != 0)
			{
	            TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(360, -330, 0)).delay = 0;
				TweenColor.Begin(Right_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
			if(Left_Speaker2.alpha != 0)
			{
            	TweenPosition.Begin(Left_Speaker2.gameObject, 0.2f, new Vector3(-300, -330, -1)).delay = 0;
				TweenColor.Begin(Left_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
        }
		else if (num == 3)
		{
			// Slot 3 lights Right_Speaker2 at x 340, its front position, against an inactive x of
			// 360. Left_Speaker is dimmed with no alpha check, like in slot 2.
			TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-400, -330, -2)).delay = 0;
			TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			if(Right_Speaker.alpha != 0)
			{
            	TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(400, -330, -2)).delay = 0;
				TweenColor.Begin(Right_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
			TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(340, -330, 0)).delay = 0;
			TweenColor.Begin(Right_Speaker2.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
			if(Left_Speaker2.alpha != 0)
			{
            	TweenPosition.Begin(Left_Speaker2.gameObject, 0.2f, new Vector3(-300, -330, -1)).delay = 0;
				TweenColor.Begin(Left_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
		}
		else if (num == 4)
		{
			// Slot 4 lights Left_Speaker2 at x -280, against an inactive x of -300, and dims
			// Left_Speaker with no alpha check.
			TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-400, -330, -2)).delay = 0;
			TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			TweenPosition.Begin(Left_Speaker2.gameObject, 0.2f, new Vector3(-280, -330, -1)).delay = 0;
			TweenColor.Begin(Left_Speaker2.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 0;
			if(Right_Speaker.alpha != 0)
			{
            	TweenPosition.Begin(Right_Speaker.gameObject, 0.2f, new Vector3(400, -330, -2)).delay = 0;
				TweenColor.Begin(Right_Speaker.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
			if(Right_Speaker2.alpha != 0)
			{
	            TweenPosition.Begin(Right_Speaker2.gameObject, 0.2f, new Vector3(360, -330, 0)).delay = 0;
				TweenColor.Begin(Right_Speaker2.gameObject, 0.2f, new Color(0.25f, 0.25f, 0.25f, 0.9f)).delay = 0;
			}
		}
    }
	
	//fadeOut Before Showing New Dialouge  (current - dissapear, wait, new - appears)
    void fadeOutText()
    {
        // Closes the gate first, so a second tap during the swap cannot advance dialogue_num again
        // before fadeInText reopens it.
        isTouchAlllowed = false;
        // The name is faded only when the speaker changes. With the same name it stays on screen
        // while the text alone fades.
        if (DialogueName != CharacterName.text)
        {
            TweenAlpha.Begin(CharacterName.gameObject, 0.1f, 0).delay = 0;
        }
        TweenAlpha.Begin(Dialogue_Text.gameObject, 0.1f, 0).delay = 0;
        // Moving by 0 over 0.15s only schedules fadeInText, just after the 0.1s fade-out has
        // finished. From the tap, new text starts fading in at 0.15s and is fully shown at 0.25s.
        iTween.MoveBy(gameObject, iTween.Hash("x", 0f, "time", 0.15f, "oncomplete", "fadeInText"));
    }
	
	//fade to new Dialouge, thats it
    void fadeInText()
    {
		// Copies the pending values that the current StoryFlow case staged before it called
		// fadeOutText.
		Dialogue_Text.text = DialogueText;
		CharacterName.text = DialogueName;
        // The name fades to 1 even when it was never faded out, which leaves a visible name
        // unchanged.
        TweenAlpha.Begin(CharacterName.gameObject, 0.1f, 1).delay = 0;
        TweenAlpha.Begin(Dialogue_Text.gameObject, 0.1f, 1).delay = 0;
        // Reopening the gate here is what allows the next StoryFlow call to be accepted.
        isTouchAlllowed = true;
    }
	
	//Fade object away in the screen
    void BlackFade(string text, string scene)
    {
        // SetActive makes sure the overlay renders before its alpha tween begins.
        if (!Blackfade.activeSelf)
        {
            Blackfade.SetActive(true);
        }
        // The overlay goes opaque over 2s after a 2s delay, so the screen is fully black at 4s.
        TweenAlpha.Begin(Blackfade, 2f, 1).delay = 2;
        // An empty header means a scene change: changeScene is called with the scene name at 4s,
        // right as the screen turns black.
        if (text == string.Empty)
        {
            // oncompleteparams passes the scene name as the single argument of changeScene.
            iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 4, "oncomplete", "changeScene", "oncompleteparams", scene));
        }
        else
        {
            // With a header, its text fades in from 4s to 5.5s over the black screen, and
            // BlackFadeCon continues at 6s.
            Event_Header.text = text;
            TweenAlpha.Begin(Event_Header.gameObject, 1.5f, 1).delay = 4;
            iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "BlackFadeCon"));
        }
    }
    /// <summary>
    /// Continues a header fade. All times below count from when this runs: the header fades out
    /// from 2s to 3.5s and the overlay clears from 3.5s to 5s.
    /// </summary>
    void BlackFadeCon()
    {
        if (dialogue_scene == (int)SceneCutsceneType.Story)
        {
            // Duration 0 recolors both bedroom objects at once, while the screen is still black,
            // so the change is never seen.
            TweenColor.Begin(GameObject.Find("Bedroom"), 0.0f, new Color(0.52f, 0.62f, 1f, 1f));
            TweenColor.Begin(GameObject.Find("Bedroom_night"), 0.0f, new Color(0.52f, 0.62f, 1f, 1f));
        }
        TweenAlpha.Begin(Blackfade, 1.5f, 0).delay = 3.5f;
		TweenAlpha.Begin(Event_Header.gameObject, 1.5f, 0).delay = 2;
        // The player portrait returns to its front position at 5s, and the frame and Next fade in
        // at 5.5s.
        TweenPosition.Begin(Left_Speaker.gameObject, 0.2f, new Vector3(-380, -330, -2)).delay = 5;
        TweenAlpha.Begin(Next.gameObject, 0.35f, 1f).delay = 5.5f;
        TweenColor.Begin(Left_Speaker.gameObject, 0.2f, new Color(1f, 1f, 1f, 1f)).delay = 5;
        TweenAlpha.Begin(Dialogue_Frame.gameObject, 0.2f, 1f).delay = 5.5f;
        // AllowTouch fires at 5.9s, before StoryFlow at 6s, so that call is accepted and shows the
        // next line.
        iTween.RotateBy(gameObject, iTween.Hash("x", 0, "time", 5.9f, "oncomplete", "AllowTouch"));
        iTween.MoveBy(gameObject, iTween.Hash("x", 0, "time", 6, "oncomplete", "StoryFlow"));
    }
    /// <summary>
    /// Receives the scene name through iTween's oncompleteparams from BlackFade.
    /// </summary>
    void changeScene(string scene)
    {
		//Load the next scene, remembering the current one as the previous scene
		GameSceneUtility.LoadSceneWithPreviousScene(scene, GameSceneUtility.GetCurrentSceneName());
    }
	
	//Change the sprite to a new one and change UIATLAS if required
	private void ChangeSprite(UISprite targetSprite, string newSpriteName, bool isPerfect)
	{
		//This will let us empty the sprite in certain case
		if (newSpriteName != string.Empty)
		{
		// Picks an atlas from the sprite name, with fixed names mapped to NPC or boss atlases. Any
		// other name takes its last two characters, for example "Player01" becomes
		// "Speaker_Player01_Atlas". A name shorter than two characters makes Substring throw.
		UIAtlas newAtlas = null;
		if(newSpriteName == "Mom")
		{
		newAtlas = LoadAtlas("Speaker_OtherNPC1_Atlas");
		}
		else if(newSpriteName == "Little_girl")
		{
		newAtlas = LoadAtlas("Speaker_OtherNPC2_Atlas");
		}
		else if(newSpriteName == "Fairy")
		{
		newAtlas = LoadAtlas("Speaker_OtherNPC3_Atlas");
		}
		//Boss atlas change
		else if(newSpriteName == "Bruno")
		{
		newAtlas = LoadAtlas("Speaker_Boss1_Atlas");
		}
		else if(newSpriteName == "Elora")
		{
		// Elora and Lord_lucius share one atlas name, so the second lookup is served from
		// atlasList.
		newAtlas = LoadAtlas("Speaker_Boss2_Atlas");
		}
		else if(newSpriteName == "Lord_lucius")
		{
		newAtlas = LoadAtlas("Speaker_Boss2_Atlas");
		}
		//If we did not input taht speaker in the above case, search it in ---- Player.
		else
		{
			//Atlas cut ex from 'Player01' to '01'
			newAtlas = LoadAtlas("Speaker_Player" + newSpriteName.Substring(newSpriteName.Length - 2, 2) + "_Atlas");
		}
		
		// Resources.Load returns null when no asset matches, and that null is assigned here as the
		// atlas.
		targetSprite.atlas = newAtlas;
		}
		
		// The name is set after the atlas, so the sprite is looked up in the new atlas. An empty
		// name keeps the old atlas and clears only the sprite.
		targetSprite.spriteName = newSpriteName;
		
		//For Speaker Only : because the input sprite is too big or too small
		if (isPerfect == true)
		{
			// MakePixelPerfect sizes the sprite to its source pixels, and the 1.5x then enlarges
			// it. Only calls with isPerfect true apply both steps.
			targetSprite.MakePixelPerfect();
			targetSprite.transform.localScale *= 1.5f;

		}
		

	}
	
	/// <summary>
	/// This Method will load Atlas - Based on atlas names
	/// </summary>
	/// <returns>The atlas.</returns>
	/// <param name="newAtlasName">New atlas name.</param>
	private UIAtlas LoadAtlas(string newAtlasName)
	{
		// Returns a cached atlas when one is found, otherwise loads it from Resources and caches
		// it.
		UIAtlas newAtlas;

		//Match the atlasName in the Atlas List, if found use it, otherwise load it
		int index = atlasList.FindIndex(x => x != null && x.name.Contains(newAtlasName));
		// The match uses Contains on the atlas name, and the predicate skips null entries. A
		// failed load cached as null is therefore never returned from the cache, and it is loaded
		// again on the next request.
		if (index != -1)
		{
			// Found : Using already load atlas
			newAtlas = atlasList[index];
		}
		else
		{
			// The path is relative to a Resources folder, under "Texture/Character_Speaker/".
			newAtlas = (UIAtlas)Resources.Load("Texture/Character_Speaker/" + newAtlasName, typeof(UIAtlas));

			// The result is cached even when it is null. The null check in the search makes such
			// entries invisible to later lookups.
			atlasList.Add(newAtlas);

		}

		// May be null when the asset was not found, and ChangeSprite assigns it as is.
		return newAtlas;
	}
	
	#endregion
}
