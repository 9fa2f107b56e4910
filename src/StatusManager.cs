/*
 * Fills a new Status component, on its own GameObject named Status, with one text value per stat
 * read from a STATUS element, and returns it unparented, so the caller decides where it lives and
 * when it is destroyed. Each field reads one attribute through Get. Several field names differ
 * from their attribute names: _hp comes from MAX_HP, _atk_min from ATK, _cri_chance from CRI_RATE,
 * and the resistances from the *_RESIST attributes. Renaming either side breaks the pairing with
 * data that already uses these names.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// Builds a Status from a STATUS element, with the attribute names the character table uses
/// (SaveData_Manager writes the same ones). An absent attribute leaves the stat unset (empty).
/// </summary>
public class StatusManager : MonoBehaviour
{
	public Status createWithXmlNode(XmlNode _element)
	{
		Status status = new GameObject("Status").AddComponent<Status>();
		status._hp = Get(_element, "MAX_HP");
		status._hp_per = Get(_element, "HP_PER");
		status._mp = Get(_element, "MAX_MP");
		status._atk_min = Get(_element, "ATK");
		// The attack range is stored as two separate attributes, ATK for the low end and ATK_MAX
		// for the high end, with ATK_ERR beside them; all three stay text.
		status._atk_max = Get(_element, "ATK_MAX");
		status._atk_err = Get(_element, "ATK_ERR");
		status._def = Get(_element, "DEF");
		status._def_per = Get(_element, "DEF_PER");
		status._hit = Get(_element, "HIT");
		status._triple_hit = Get(_element, "TRIPLE_HIT");
		status._quad_hit = Get(_element, "QUAD_HIT");
		status._evasion = Get(_element, "EVASION");
		status._cri_chance = Get(_element, "CRI_RATE");
		status._cri_dmg = Get(_element, "CRI_DMG");
		status._extra_dmg = Get(_element, "EXTRA_DMG");
		status._atk_spd_min = Get(_element, "ATK_SPD_MIN");
		status._atk_spd_max = Get(_element, "ATK_SPD_MAX");
		status._fire_chance = Get(_element, "FIRE_CHANCE");
		status._water_chance = Get(_element, "WATER_CHANCE");
		status._earth_chance = Get(_element, "EARTH_CHANCE");
		status._wind_chance = Get(_element, "WIND_CHANCE");
		status._dark_chance = Get(_element, "DARK_CHANCE");
		status._light_chance = Get(_element, "LIGHT_CHANCE");
		status._fire_damage = Get(_element, "FIRE_DMG");
		status._water_damage = Get(_element, "WATER_DMG");
		status._earth_damage = Get(_element, "EARTH_DMG");
		status._wind_damage = Get(_element, "WIND_DMG");
		status._dark_damage = Get(_element, "DARK_DMG");
		status._light_damage = Get(_element, "LIGHT_DMG");
		status._fire_defence = Get(_element, "FIRE_DEF");
		status._water_defence = Get(_element, "WATER_DEF");
		status._earth_defence = Get(_element, "EARTH_DEF");
		status._wind_defence = Get(_element, "WIND_DEF");
		status._dark_defence = Get(_element, "DARK_DEF");
		status._light_defence = Get(_element, "LIGHT_DEF");
		status._mp_drop_rate = Get(_element, "MP_DROP_RATE");
		status._hp_drop_rate = Get(_element, "HP_DROP_RATE");
		status._mp_drop_amount = Get(_element, "MP_DROP_AMOUNT");
		status._hp_drop_amount = Get(_element, "HP_DROP_AMOUNT");
		status._poison_resis = Get(_element, "POISON_RESIST");
		status._stun_resis = Get(_element, "STUN_RESIST");
		status._sleep_resis = Get(_element, "SLEEP_RESIST");
		status._silent_resis = Get(_element, "SILENCE_RESIST");
		status._weapon_break_resis = Get(_element, "WEAPON_BREAK_RESIST");
		status._shield_break_resis = Get(_element, "SHIELD_BREAK_RESIST");
		status._trap_resis = Get(_element, "TRAP_RESIST");
		return status;
	}

	/// <summary>
	/// Keeping the lookup in one place means a change to the value passed for a missing attribute
	/// reaches every stat at once.
	/// </summary>
	private string Get(XmlNode _element, string _name)
	{
		return GameDataUtility.getAttributeFromXmlNode(_element, _name, string.Empty);
	}
}
