/*
 * Runs a single offering from a button. On click it picks the result sphere, either locally at
 * random or through the offering service, then plays a timed cutscene on a separate offering
 * camera that reveals the sphere with its rarity. Start caches scene objects found by name and
 * path, so those objects must exist when it runs. The result lives in sphereId, set by
 * SetOfferingSphere, and is read only when the cutscene reaches the reveal. After each cutscene
 * the stone count, diamond count and button choice are refreshed, and Back_To_Scene hides the
 * result and hands rendering back to the main UI camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class Offering_Stone : MonoBehaviour
{
	/// <summary>
	/// Chooses which stone, item pack and effect prefab are used. Tutorial_Offering takes the god
	/// branches of CheckHaveStoneForOffering and OfferingWithDiamonds, but it gets the spirit
	/// effect in the cutscene.
	/// </summary>
	public OfferingType Type;

	/// <summary>
	/// Enabled only while a cutscene is on screen: Begin_Single_Offering turns it on, and Start and
	/// Back_To_Scene turn it off.
	/// </summary>
	public Collider offeringCollider;

	public UILabel Sphere_Rarity;

	/// <summary>
	/// Exactly one of these two buttons is active at a time; SetStoneOrDiamondForOffering decides
	/// which.
	/// </summary>
	public GameObject offeringWithStoneButton;
	public GameObject offeringWithDiamondsButton;
	public ShowMoneyAndDiamond diamondTab;

	private OfferingSystem_Service offering_service;
	private CharacterManager characterManager;
	private Atlas_ItemIcon_Controller atlas_controller;
    private ShowOfferingStoneAmount offeringStoneAmount;
    /// <summary>
    /// Inventory item ids used to check for stones and sent as the stone id in server mode.
    /// </summary>
    private string GODSTONEID = "8008500";
    private string SPRITESTONEID = "8008400";

	/// <summary>
	/// Item pack ids passed to the service when an offering is bought with diamonds.
	/// </summary>
	private int SPRITEITEMPACKID = 209;
	private int GODITEMPACKID = 211;

    /// <summary>
    /// Tap_Continue, and Exit_Button and Open_More below, are hidden by scaling their y to zero,
    /// not by deactivating them.
    /// </summary>
    GameObject Offering_Effect, Offering_God, Result_Effect, Result_Frame, Tap_Continue;
	GameObject SpherePanel;
	GameObject Exit_Button, Open_More;
    private Camera UI_Camera, Offering_Camera;
    private UICamera Offering_UICamera;
    private UISprite Sphere_Result;

    private UILabel Sphere_Result_Label;
    private Game_Sound_Manager SoundManager;

    /// <summary>
    /// Set by SetOfferingStoneId on each click; for Tutorial_Offering it keeps its previous value.
    /// </summary>
    string offeringStoneId = "";
	string sphereId = "";


    // Use this for initialization
    void Start () {

        // Every lookup below uses GameObject.Find with fixed names or paths. Renaming or moving
        // any of these objects leaves the matching field null and breaks the methods that use it.
        offering_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<OfferingSystem_Service>();
		characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();

        Exit_Button = GameObject.Find("Exit_Button");
        Open_More = GameObject.Find("Open More");

        atlas_controller = GameObject.Find("Offering_Root").GetComponent<Atlas_ItemIcon_Controller>();
        // Expected on the same GameObject as this component.
        offeringStoneAmount = this.GetComponent<ShowOfferingStoneAmount>();
        
        UI_Camera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        Offering_Camera = GameObject.Find("Offering_Root/Camera_Offering").GetComponent<Camera>();
        Offering_UICamera = GameObject.Find("Offering_Root/Camera_Offering").GetComponent<UICamera>();
        Sphere_Result = GameObject.Find("Camera_Offering/Sphere_Result").GetComponent<UISprite>();

        Sphere_Result_Label = GameObject.Find("Camera_Offering/Result_Frame/Label").GetComponent<UILabel>();
        Result_Effect = GameObject.Find("Camera_Offering/Sphere_Result/Result_Effect");
        Result_Frame = GameObject.Find("Camera_Offering/Result_Frame");
        Tap_Continue = GameObject.Find("Camera_Offering/Tap_Continue");

		SpherePanel = GameObject.Find("Offering_Root/Sphere_Panel");

		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

        offeringCollider.enabled = false;

        offeringStoneAmount.SetValue();

		// Picks the visible button from the current inventory before the player can click.
		SetStoneOrDiamondForOffering();

	}
	//check stone
	void SetStoneOrDiamondForOffering()
	{
		if(CheckHaveStoneForOffering())
		{
			offeringWithStoneButton.SetActive(true);
			offeringWithDiamondsButton.SetActive(false);
		}
		else
		{
			offeringWithStoneButton.SetActive(false);
			offeringWithDiamondsButton.SetActive(true);
		}
	}

	/// <summary>
	/// A stone counts as present when the inventory holds any entry with its id; the entry's amount
	/// is not read. Every type other than Single_Spirit_Offering checks the god stone.
	/// </summary>
	bool CheckHaveStoneForOffering()
	{
		if(Type == OfferingType.Single_Spirit_Offering)
		{
            
            return characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals(SPRITESTONEID)) != null;
            
		}
		else
		{
            return characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals(GODSTONEID)) != null;
		}
	}

	/// <summary>
	/// Unity calls this on a click. In local mode (GAME_MODE is "CLIENT" or unset) the sphere is
	/// chosen at random and the cutscene starts at once, with no service call. Otherwise the
	/// tutorial uses a fixed sphere and starts the cutscene, while the other types send either a
	/// stone request or a diamond purchase to the service, passing this component.
	/// </summary>
	void OnClick()
	{
		// Runs first so that the stone id and, in local mode, the random sphere are set before
		// either branch uses them.
		SetOfferingStoneId ();

        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            StartCoroutine(Begin_Single_Offering());
        }
        else
        {
            if (Type == OfferingType.Tutorial_Offering)
            {
                SetOfferingSphere("7000201");
                StartCoroutine(Begin_Single_Offering());
            }
            else
            {
                if (CheckHaveStoneForOffering())
                {
                    // Only the request is sent here; this method neither sets sphereId nor starts
                    // the cutscene.
                    offering_service.sendOfferSphere(offeringStoneId, this);
                }
                else
                {
                    OfferingWithDiamonds();
                }
            }
        }
	}

	/// <summary>
	/// Buys one offering with diamonds through the service: the spirit pack for
	/// Single_Spirit_Offering, the god pack for every other type.
	/// </summary>
	public void OfferingWithDiamonds()
	{
		if(Type == OfferingType.Single_Spirit_Offering)
		{
			offering_service.sendBuySingleOffering (SPRITEITEMPACKID, this);
		}
		else
		{
			offering_service.sendBuySingleOffering (GODITEMPACKID, this);
		}
	}

	/// <summary>
	/// In local mode this also chooses the sphere at level 1. In server mode, setting the sphere is
	/// left to SetOfferingSphere.
	/// </summary>
	void SetOfferingStoneId()
	{
        if (Type == OfferingType.Single_Spirit_Offering)
        {
            offeringStoneId = SPRITESTONEID;
        }
        else if (Type == OfferingType.Single_God_Offering)
        {
            offeringStoneId = GODSTONEID;
        }

        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if (Type == OfferingType.Single_Spirit_Offering)
            {
                SetOfferingSphere(RandomSpriteId(1));
            }
            else if (Type == OfferingType.Single_God_Offering)
            {
                SetOfferingSphere(RandomGodId(1));
            }

        }

	}

    /// <summary>
    /// Builds a spirit sphere id from a random number from 1 to 39 (the int upper bound of
    /// Random.Range is exclusive) plus the level. Numbers below 10 get one extra zero so the id
    /// keeps its length: choice 7 at level 1 gives "7000701", and choice 23 gives "7002301".
    /// </summary>
    private string RandomSpriteId(int level) {
        string temp;

        int choice = UnityEngine.Random.Range(1, 40);
        if (choice < 10)
        {
            temp = "7000" + choice + "0" + level;
        }
        else
        {
            temp = "700" + choice + "0" + level;
        }

        return temp;
    }

    /// <summary>
    /// Same pattern for god spheres with a random number from 1 to 31: choice 4 at level 1 gives
    /// "7300401", and choice 15 gives "7301501".
    /// </summary>
    private string RandomGodId(int level) {
        string temp;

        int choice = UnityEngine.Random.Range(1, 32);
        if (choice < 10)
        {
            temp = "7300" + choice + "0" + level;
        }
        else
        {
            temp = "730" + choice + "0" + level;
        }

        return temp;
    }

    /// <summary>
    /// Must be called before Begin_Single_Offering reaches its reveal step, which reads sphereId
    /// 4.65 seconds after the coroutine starts (0.3 + 1.2 + 3.15).
    /// </summary>
    public void SetOfferingSphere(string currentSphereId)
    {
            sphereId = currentSphereId;
    }


    /// <summary>
    /// A cutscene driven by fixed waits. It fades to black, then after 0.3 s switches from the UI
    /// camera to the offering camera and spawns the effect. After 1.2 s more it adds the god model,
    /// after 3.15 s more the reveal, and after a final 1.5 s the tap prompt, about 6.15 s in all.
    /// </summary>
    public IEnumerator Begin_Single_Offering()
    {
        Debug.Log("Offering");

        offeringCollider.enabled = true;

        Result_Effect.SetActive(false);
        Result_Frame.SetActive(false);
        // A zero y scale hides these three objects; only Tap_Continue is scaled back up by this
        // coroutine.
        Tap_Continue.transform.localScale = new Vector3(0.8f, 0f, 1);
        Exit_Button.transform.localScale = new Vector3(0.55f, 0f, 1);
        Open_More.transform.localScale = new Vector3(0.55f, 0f, 1);
        TweenAlpha.Begin(GameObject.Find("Black/Black_fade"), 0.2f, 1f);

        yield return new WaitForSeconds(0.3f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SHOP_OFFERING);
        UI_Camera.enabled = false;
        Offering_Camera.gameObject.SetActive(true);
        Offering_Camera.enabled = true;
        Offering_UICamera.enabled = true;

        if (Type == OfferingType.Single_Spirit_Offering || Type == OfferingType.Tutorial_Offering)
        {
            Offering_Effect = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_Effect_spirit", typeof(GameObject)));
        }
        else
        {
            Offering_Effect = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_Effect_god", typeof(GameObject)));
        }

        Debug.Log(Offering_Effect.name);

        // The spawned objects are placed at the origin of the offering camera's parent.
        Offering_Effect.transform.parent = Offering_Camera.transform.parent;
        Offering_Effect.transform.localPosition = new Vector3(0, 0, 0);
        // Back_To_Scene finds and destroys this object by this name, and "God_Model" below in the
        // same way, so the names must stay in step with it.
        Offering_Effect.name = "Offering_Effect";

        yield return new WaitForSeconds(1.2f);

        Offering_God = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_God", typeof(GameObject)));
        Offering_God.transform.parent = Offering_Camera.transform.parent;
        Offering_God.transform.localPosition = new Vector3(0, 0, 0);
        Offering_God.transform.localScale = new Vector3(2, 2, 2);
        Offering_God.name = "God_Model";

        yield return new WaitForSeconds(3.15f);

        GameObject Reveal_Effect = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_Effect_sphere_open", typeof(GameObject)));
        Reveal_Effect.transform.parent = Offering_Camera.transform.parent;
        Reveal_Effect.transform.localPosition = new Vector3(0, 0, 0);


        // When no item is found, the sprite stays inactive and the label and rarity text keep
        // their previous contents, though the frame and effect are still shown.
        Item sphere = atlas_controller.Get_ItemWithItemId(sphereId);
        if (sphere != null)
        {
            // The atlas is loaded by a coroutine that is not waited for, so it arrives through the
            // callback after the sprite name has been set.
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(sphere, x => Sphere_Result.atlas = x));
            Sphere_Result.spriteName = atlas_controller.SelectItemIconSpriteName(sphere);

            Sphere_Result_Label.text = Localization.Get("label_youhavereceive") + " " + GameWordingUtility.Get_ItemLocalize(sphere._name, sphere._lv);
            Sphere_Result.gameObject.SetActive(true);
        }
        TweenAlpha.Begin(Sphere_Result.gameObject, 0.2f, 1f);

        Result_Effect.SetActive(true);
        Result_Frame.SetActive(true);

        //set sphere rarity
        if (sphere != null)
        {
            if (sphere._rarity == "common")
            {

                Sphere_Rarity.text = "COMMON";
                Sphere_Rarity.gradientTop = new Color(1f, 1f, 1f, 1f);
                Sphere_Rarity.gradientBottom = new Color(0.6f, 0.6f, 0.6f, 1f);
                Sphere_Rarity.alpha = 1f;
                Sphere_Rarity.height = 25;
            }
            else if (sphere._rarity == "uncommon")
            {

                Sphere_Rarity.text = "UNCOMMON";
                Sphere_Rarity.gradientTop = new Color(0.65f, 1f, 0.72f, 1f);
                Sphere_Rarity.gradientBottom = new Color(0.2f, 1f, 0f, 1f);
                Sphere_Rarity.alpha = 1f;
                Sphere_Rarity.height = 22;
            }
            else if (sphere._rarity == "rare")
            {

                Sphere_Rarity.text = "RARE";
                Sphere_Rarity.gradientTop = new Color(0.65f, 1f, 1f, 1f);
                Sphere_Rarity.gradientBottom = new Color(0f, 0.5f, 1f, 1f);
                Sphere_Rarity.alpha = 1f;
                Sphere_Rarity.height = 28;
            }
            else if (sphere._rarity == "special")
            {

                Sphere_Rarity.text = "SPECIAL";
                Sphere_Rarity.gradientTop = new Color(1f, 0.53f, 1f, 1f);
                Sphere_Rarity.gradientBottom = new Color(0.6f, 0.22f, 1f, 1f);
                Sphere_Rarity.alpha = 1f;
                Sphere_Rarity.height = 28;
            }
            else if (sphere._rarity == "legendary")
            {
                Sphere_Rarity.text = "LEGENDARY";
                Sphere_Rarity.gradientTop = new Color(1f, 1f, 0f, 1f);
                Sphere_Rarity.gradientBottom = new Color(1f, 0.5f, 0f, 1f);
                Sphere_Rarity.alpha = 1f;
                Sphere_Rarity.height = 28;
            }
        }

        TweenAlpha.Begin(Sphere_Rarity.gameObject, 0.2f, 1f);
        
        yield return new WaitForSeconds(1.5f);

        Tap_Continue.transform.localScale = new Vector3(0.8f, 0.8f, 1);

        // Refreshes the counts and the button choice, since the offering may have changed the
        // inventory.
        offeringStoneAmount.SetValue();

        diamondTab.SetValue();

		SetStoneOrDiamondForOffering();

    }

    /// <summary>
    /// Undoes the cutscene. It removes the spawned objects, hides the result, and switches
    /// rendering and input from the offering cameras back to the UI camera before fading the black
    /// overlay out.
    /// </summary>
    public void Back_To_Scene()
    {
        Destroy(GameObject.Find("God_Model"));
        Destroy(GameObject.Find("Offering_Effect"));

        if (Offering_God != null)
        {
            Destroy(Offering_God);
        }

        Tap_Continue.transform.localScale = new Vector3(0.8f, 0f, 1);
        // Exit_Button and Open_More are looked up again here; their scales are not reset in this
        // method.
        Exit_Button = GameObject.Find("Exit_Button");
        Open_More = GameObject.Find("Open More");

        Result_Effect.SetActive(false);
        Result_Frame.SetActive(false);

        Offering_Camera.enabled = false;
        Offering_UICamera.enabled = false;
        offeringCollider.enabled = false;

        UI_Camera.enabled = true;
        Sphere_Result.gameObject.SetActive(false);

		SpherePanel.SetActive(false);

        TweenAlpha.Begin(GameObject.Find("Black/Black_fade"), 0.2f, 0f);
    }

    /// <summary>
    /// A scene stores the member's number, so Single_Spirit_Offering must remain the first
    /// member.
    /// </summary>
    public enum OfferingType
    {
        Single_Spirit_Offering,
        Single_God_Offering,
		Tutorial_Offering
    }
}
