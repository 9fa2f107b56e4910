/*
 * Drives one sphere slot in a reveal. SetOfferingSphere looks up the item, stores its level,
 * localized name, icon atlas and sprite name, and then shows a stone icon and label chosen by the
 * item's rarity in place of the sphere. RevealSphere later swaps in the stored sphere icon, once
 * only, with an effect and a random sound. Pressing an opened slot moves the shared name frame
 * over it, and CreateEffect and Destroy_Effect add and remove a level-based effect attached to the
 * slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Reveal_Offering_Sphere : MonoBehaviour
{
	public Atlas_ItemIcon_Controller atlas_controller;

    public UILabel Sphere_Rarity;
    public UILabel SphereName_Label;

    public GameObject Effect_Reveal_Sphere;
    public GameObject Effect_1, Effect_2, Effect_3, Effect_4;
    public GameObject Name_Frame;

    /// <summary>
    /// Set by RevealSphere; it blocks a second reveal and decides whether a press shows the name.
    /// </summary>
    public bool isOpen = false;
    public bool isBonus = false;

    private Game_Sound_Manager SoundManager;
    private UISprite sprite;
    private UIAtlas sphereAtlas;
    private GameObject Effect;


    /// <summary>
    /// Filled by SetOfferingSphere and read by RevealSphere, CreateEffect and OnPress, so they hold
    /// nothing useful until that coroutine has run.
    /// </summary>
    private string sphereId = "";
    private string sphereLevel, sphereName, sphereSpriteName;

    // Use this for initialization
    void Start ()
    {
        // HideSphere fetches this UISprite itself in case it runs before Start.
        sprite = GetComponent<UISprite>();

        // These lookups replace any label and frame assigned in the inspector, so every slot
        // shares the single object found at these paths.
        SphereName_Label = GameObject.Find("Name_Frame_Panel/Label").GetComponent<UILabel>();
        Name_Frame = GameObject.Find("Name_Frame_Panel");

        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

    }
    /// <summary>
    /// Unity calls this on both press and release, but only the press acts. An unopened slot moves
    /// the frame to x -1000 in local space, out to the side.
    /// </summary>
    void OnPress (bool isDown)
    {
        if(isDown) {
            if (isOpen)
            {
                SphereName_Label.text = sphereName;
                Name_Frame.transform.position = (gameObject.transform.position);
            }
            else
            {
                Name_Frame.transform.localPosition = new Vector3(-1000, 0, 0);
            }
        }
    }

    public void HideSphere()
    {
        if (sprite == null) {
            sprite = GetComponent<UISprite>();
        }
        // Alpha 0 only hides the sprite; its atlas and sprite name stay as they were.
        sprite.alpha = 0;
    }

    public void RevealSphere()
    {
        if (isOpen == false) {

            Instantiate(Effect_Reveal_Sphere, transform.position, Quaternion.identity);

			// With int bounds Random.Range excludes the top value, so this yields 1, 2 or 3, and
			// one of the three sounds always plays.
			int sound = UnityEngine.Random.Range(1, 4);

			if(sound == 1)
			{
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SHOP_STONE_REVEAL01);
			}
			else if(sound == 2)
			{
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SHOP_STONE_REVEAL02);
			}
			else if(sound == 3)
			{
				SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SHOP_STONE_REVEAL03);
			}

			// Uses the values stored by SetOfferingSphere; if that coroutine has not finished,
			// sphereAtlas may still be null.
			sprite.atlas = sphereAtlas;
			sprite.spriteName = sphereSpriteName;
			sprite.alpha = 1;
            isOpen = true;

        }
    }

    /// <summary>
    /// Level "6" uses Effect_4, "5" uses Effect_3, "4" uses Effect_2, and any other level,
    /// including an unset one, uses Effect_1.
    /// </summary>
    public void CreateEffect() {
        if (sphereLevel == "6")
        {
            Effect = Instantiate(Effect_4, transform.position, Quaternion.identity) as GameObject;
        }
        else if (sphereLevel == "5")
        {
            Effect = Instantiate(Effect_3, transform.position, Quaternion.identity) as GameObject;
        }
        else if (sphereLevel == "4")
        {
            Effect = Instantiate(Effect_2, transform.position, Quaternion.identity) as GameObject;
        }
        else
        {
            Effect = Instantiate(Effect_1, transform.position, Quaternion.identity) as GameObject;
        }

        // Parented to this slot so that it follows it. Effect holds only the most recent instance.
        Effect.transform.parent = gameObject.transform;
        Effect.transform.position = gameObject.transform.position;
        Effect.name = "Effect";

    }

    /// <summary>
    /// Destroys only the instance currently held in Effect.
    /// </summary>
    public void Destroy_Effect()
    {
        if (Effect != null)
        {
            Destroy(Effect);
        }
    }

    /// <summary>
    /// Waits for the sphere's own atlas first, so RevealSphere has it ready, then waits again for
    /// the rarity stone's atlas. Each stone's item id is also used as its sprite name. A rarity
    /// outside the five known ones leaves the sprite and label unchanged.
    /// </summary>
    public IEnumerator SetOfferingSphere(string currentSphereId)
    {

        sphereId = currentSphereId;
        Item sphereItem = atlas_controller.Get_ItemWithItemId(sphereId);

        // sphereItem is used without a null check, so the id must exist among the controller's
        // items.
        sphereLevel = sphereItem._lv;
        sphereName = GameWordingUtility.Get_ItemLocalize(sphereItem._name, sphereItem._lv);

        yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(sphereItem , x => sphereAtlas = x));
        sphereSpriteName = atlas_controller.SelectItemIconSpriteName(sphereItem);

        //set rarity
        if (sphereItem._rarity == "common")
        {
            Item StoneCommon = atlas_controller.Get_ItemWithItemId("8008400");
            UIAtlas StoneAtlas = null;
            yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(StoneCommon, x => StoneAtlas = x));
            sprite.atlas = StoneAtlas;
            sprite.spriteName = "8008400";

            Sphere_Rarity.text = "COMMON";
            Sphere_Rarity.gradientTop = new Color(1f, 1f, 1f, 1f);
            Sphere_Rarity.gradientBottom = new Color(0.6f, 0.6f, 0.6f, 1f);
            Sphere_Rarity.alpha = 1f;
            Sphere_Rarity.height = 20;
        }
        else if (sphereItem._rarity == "uncommon")
        {
            Item StoneCommon = atlas_controller.Get_ItemWithItemId("8304400");
            UIAtlas StoneAtlas = null;
            yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(StoneCommon, x => StoneAtlas = x));
            sprite.atlas = StoneAtlas;
            sprite.spriteName = "8304400";

            Sphere_Rarity.text = "UNCOMMON";
            Sphere_Rarity.gradientTop = new Color(0.65f, 1f, 0.72f, 1f);
            Sphere_Rarity.gradientBottom = new Color(0.2f, 1f, 0f, 1f);
            Sphere_Rarity.alpha = 1f;
            Sphere_Rarity.height = 17;
        }
        else if (sphereItem._rarity == "rare")
        {
            Item StoneCommon = atlas_controller.Get_ItemWithItemId("8504100");
            UIAtlas StoneAtlas = null;
            yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(StoneCommon, x => StoneAtlas = x));
            sprite.atlas = StoneAtlas;
            sprite.spriteName = "8504100";

            Sphere_Rarity.text = "RARE";
            Sphere_Rarity.gradientTop = new Color(0.65f, 1f, 1f, 1f);
            Sphere_Rarity.gradientBottom = new Color(0f, 0.5f, 1f, 1f);
            Sphere_Rarity.alpha = 1f;
            Sphere_Rarity.height = 23;
        }
        else if (sphereItem._rarity == "special")
        {
            Item StoneCommon = atlas_controller.Get_ItemWithItemId("8901200");
            UIAtlas StoneAtlas = null;
            yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(StoneCommon, x => StoneAtlas = x));
            sprite.atlas = StoneAtlas;
            sprite.spriteName = "8901200";

            Sphere_Rarity.text = "SPECIAL";
            Sphere_Rarity.gradientTop = new Color(1f, 0.53f, 1f, 1f);
            Sphere_Rarity.gradientBottom = new Color(0.6f, 0.22f, 1f, 1f);
            Sphere_Rarity.alpha = 1f;
            Sphere_Rarity.height = 23;
        }
        else if (sphereItem._rarity == "legendary")
        {
            Item StoneCommon = atlas_controller.Get_ItemWithItemId("8700700");
            UIAtlas StoneAtlas = null;
            yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(StoneCommon, x => StoneAtlas = x));
            sprite.atlas = StoneAtlas;
            sprite.spriteName = "8700700";

            Sphere_Rarity.text = "LEGENDARY";
            Sphere_Rarity.gradientTop = new Color(1f, 1f, 0f, 1f);
            Sphere_Rarity.gradientBottom = new Color(1f, 0.5f, 0f, 1f);
            Sphere_Rarity.alpha = 1f;
            Sphere_Rarity.height = 23;
        }

    }

}
