/*
 * While the tile is pressed, shows a shared description panel just above it with a localized
 * header and text chosen by Event_Type, and tints the tile grey. On release it shrinks the panel
 * to zero scale and restores white.
 */
using UnityEngine;

public class Dungeon_Event_Description : MonoBehaviour {
	public string Event_Type;
	
	private GameObject Description_Panel;
	private UILabel Label_Header;
	private UILabel Label_Description;
	
	// Use this for initialization
	void Start () {
		Description_Panel = GameObject.Find("Event_Desc_Panel");
		Label_Header = GameObject.Find("Event_Desc_Panel/Frame/Header").GetComponent<UILabel>();
		Label_Description = GameObject.Find("Event_Desc_Panel/Frame/Desc").GetComponent<UILabel>();
	}
	
	void OnPress (bool isPressed) {
		if (isPressed) {
			// Each type maps to a label_en_* header key and a label_ed_* description key. Several
			// keys differ from the type name, such as sticky_glue to quicksand, shrine to
			// fallenangel, warp to shiftcircle and mystery to egg.
			if (Event_Type == "battle") {
				// Concatenating with string.Empty turns a null lookup result into an empty string.
				Label_Header.text = string.Empty + Localization.Get("label_en_battle");
				Label_Description.text = string.Empty + Localization.Get("label_ed_battle");
			} else if (Event_Type == "boss") {
				Label_Header.text = string.Empty + Localization.Get("label_en_boss");
				Label_Description.text = string.Empty + Localization.Get("label_ed_boss");
			} else if (Event_Type == "mini_boss") {
				Label_Header.text = string.Empty + Localization.Get("label_en_miniboss");
				Label_Description.text = string.Empty + Localization.Get("label_ed_miniboss");
			} else if (Event_Type == "regen_well") {
				Label_Header.text = string.Empty + Localization.Get("label_en_regenwell");
				Label_Description.text = string.Empty + Localization.Get("label_ed_regenwell");
			} else if (Event_Type == "mana_shrine") {
				Label_Header.text = string.Empty + Localization.Get("label_en_manashrine");
				Label_Description.text = string.Empty + Localization.Get("label_ed_manashrine");
			} else if (Event_Type == "spike") {
				Label_Header.text = string.Empty + Localization.Get("label_en_spike");
				Label_Description.text = string.Empty + Localization.Get("label_ed_spike");
			} else if (Event_Type == "toxic_swamp") {
				Label_Header.text = string.Empty + Localization.Get("label_en_toxicswamp");
				Label_Description.text = string.Empty + Localization.Get("label_ed_toxicswamp");
			} else if (Event_Type == "sticky_glue") {
				Label_Header.text = string.Empty + Localization.Get("label_en_quicksand");
				Label_Description.text = string.Empty + Localization.Get("label_ed_quicksand");
			} else if (Event_Type == "shrine") {
				Label_Header.text = string.Empty + Localization.Get("label_en_fallenangel");
				Label_Description.text = string.Empty + Localization.Get("label_ed_fallenangel");
			} else if (Event_Type == "warp") {
				Label_Header.text = string.Empty + Localization.Get("label_en_shiftcircle");
				Label_Description.text = string.Empty + Localization.Get("label_ed_shiftcircle");
			} else if (Event_Type == "change_dungeon_level") {
				Label_Header.text = string.Empty + Localization.Get("label_en_passage");
				Label_Description.text = string.Empty + Localization.Get("label_ed_passage");
			} else if (Event_Type == "fix_crossroad") {
				Label_Header.text = string.Empty + Localization.Get("label_en_compass");
				Label_Description.text = string.Empty + Localization.Get("label_ed_compass");
			} else if (Event_Type == "crossroad") {
				Label_Header.text = string.Empty + Localization.Get("label_en_compass");
				Label_Description.text = string.Empty + Localization.Get("label_ed_compass");
			} else if (Event_Type == "treasure_chest_common") {
				Label_Header.text = string.Empty + Localization.Get("label_en_chestcommon");
				Label_Description.text = string.Empty + Localization.Get("label_ed_chestcommon");
			} else if (Event_Type == "treasure_chest_uncommon") {
				Label_Header.text = string.Empty + Localization.Get("label_en_chestrare");
				Label_Description.text = string.Empty + Localization.Get("label_ed_chestrare");
			} else if (Event_Type == "treasure_chest_rare") {
				Label_Header.text = string.Empty + Localization.Get("label_en_chestepic");
				Label_Description.text = string.Empty + Localization.Get("label_ed_chestepic");
			} else if (Event_Type == "mining_game") {
				Label_Header.text = string.Empty + Localization.Get("label_en_mining");
				Label_Description.text = string.Empty + Localization.Get("label_ed_mining");
			} else if (Event_Type == "fishing_game") {
				Label_Header.text = string.Empty + Localization.Get("label_en_fishing");
				Label_Description.text = string.Empty + Localization.Get("label_ed_fishing");
			} else if (Event_Type == "turn_condition_door") {
				Label_Header.text = string.Empty + Localization.Get("label_en_golem");
				Label_Description.text = string.Empty + Localization.Get("label_ed_golem");
			} else if (Event_Type == "mystery") {
				Label_Header.text = string.Empty + Localization.Get("label_en_egg");
				Label_Description.text = string.Empty + Localization.Get("label_ed_egg");
			}
			// A type matching none of the branches keeps the labels from the previous press. The
			// panel sits 0.3 world units above the tile, with z fixed at 1.
			Description_Panel.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.3f, 1f);
			TweenScale.Begin(Description_Panel, 0.1f, new Vector3(1, 1, 1));
			// The half-grey tint marks the tile as pressed until release.
			TweenColor.Begin(gameObject, 0.1f, new Color(0.5f, 0.5f, 0.5f, 1f));
		} else {
			TweenScale.Begin(Description_Panel, 0.1f, new Vector3(0, 0, 0));
			TweenColor.Begin(gameObject, 0.1f, new Color(1, 1, 1, 1));
		}
	}
}
