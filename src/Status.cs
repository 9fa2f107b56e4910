/*
 * Holds one set of stats as strings and combines sets. PlusNewStatus adds another set field by
 * field, MultipleNewStatus scales every field and rounds up, and CheckStatusWithCap clamps chosen
 * fields to fixed maxima. CheckStatusType writes one value into a single field picked from a type
 * and attribute pair, and CloneThisObject makes a separate component copy. Every arithmetic path
 * parses the strings with float.Parse or int.TryParse and writes the result back as a string, and
 * an empty string counts as zero when added. Adding and scaling never cap, so a total only
 * respects the maxima after CheckStatusWithCap runs on it.
 */
using UnityEngine;

public class Status : MonoBehaviour
{
	/// <summary>
	/// All 46 stat fields are strings. PlusValue and MultipleValue treat an empty string as unset,
	/// and any other value they reach must parse with float.Parse.
	/// </summary>
	public string _hp;
	public string _hp_per;
	public string _mp;
	public string _atk_min;
	public string _atk_max;
	public string _atk_err;
	public string _def;
	public string _def_per;
	public string _hit;
	public string _triple_hit;
	public string _quad_hit;
	public string _evasion;
	public string _cri_chance;
	public string _cri_dmg;
	public string _extra_dmg;
	public string _atk_spd_min;
	public string _atk_spd_max;
	public string _fire_chance;
	public string _water_chance;
	public string _earth_chance;
	public string _wind_chance;
	public string _dark_chance;
	public string _light_chance;
	public string _fire_damage;
	public string _water_damage;
	public string _earth_damage;
	public string _wind_damage;
	public string _dark_damage;
	public string _light_damage;
	public string _fire_defence;
	public string _water_defence;
	public string _earth_defence;
	public string _wind_defence;
	public string _dark_defence;
	public string _light_defence;
	public string _mp_drop_rate;
	public string _hp_drop_rate;
	public string _mp_drop_amount;
	public string _hp_drop_amount;
	public string _poison_resis;
	public string _stun_resis;
	public string _sleep_resis;
	public string _silent_resis;
	public string _weapon_break_resis;
	public string _shield_break_resis;
	public string _trap_resis;

	/// <summary>
	/// Instantiate creates a new GameObject carrying a copy of this component, and the assignments
	/// below give the clone the same string in each of the 46 stats. Strings are immutable, so
	/// later writes to either object's fields do not change the other.
	/// </summary>
	public Status CloneThisObject()
	{
		Status clone = (Status)Instantiate (this);
		// Unity adds "(Clone)" to the name of an instantiated object; copying the name back keeps
		// the clone named exactly like the source.
		clone.name = this.name;
		clone._hp = _hp;
		clone._hp_per=_hp_per;
		clone._mp=_mp;
		clone._atk_min=_atk_min;
		clone._atk_max=_atk_max;
		clone._atk_err=_atk_err;
		clone._def=_def;
		clone._def_per=_def_per;
		clone._hit=_hit;
		clone._triple_hit=_triple_hit;
		clone._quad_hit=_quad_hit;
		clone._evasion=_evasion;
		clone._cri_chance=_cri_chance;
		clone._cri_dmg=_cri_dmg;
		clone._extra_dmg=_extra_dmg;
		clone._atk_spd_min=_atk_spd_min;
		clone._atk_spd_max=_atk_spd_max;
		clone._fire_chance=_fire_chance;
		clone._water_chance=_water_chance;
		clone._earth_chance=_earth_chance;
		clone._wind_chance=_wind_chance;
		clone._dark_chance=_dark_chance;
		clone._light_chance=_light_chance;
		clone._fire_damage=_fire_damage;
		clone._water_damage=_water_damage;
		clone._earth_damage=_earth_damage;
		clone._wind_damage=_wind_damage;
		clone._dark_damage=_dark_damage;
		clone._light_damage=_light_damage;
		clone._fire_defence=_fire_defence;
		clone._water_defence=_water_defence;
		clone._earth_defence=_earth_defence;
		clone._wind_defence=_wind_defence;
		clone._dark_defence=_dark_defence;
		clone._light_defence=_light_defence;
		clone._mp_drop_rate=_mp_drop_rate;
		clone._hp_drop_rate=_hp_drop_rate;
		clone._mp_drop_amount=_mp_drop_amount;
		clone._hp_drop_amount=_hp_drop_amount;
		clone._poison_resis=_poison_resis;
		clone._stun_resis=_stun_resis;
		clone._sleep_resis=_sleep_resis;
		clone._silent_resis=_silent_resis;
		clone._weapon_break_resis=_weapon_break_resis;
		clone._shield_break_resis=_shield_break_resis;
		clone._trap_resis=_trap_resis;
		return clone;
	}

	/// <summary>
	/// Adds another stat set into this one in place, field by field through PlusValue. Only the
	/// receiver changes, and a null argument leaves every field as it was. Any field of
	/// additionStatus that is empty or "0" leaves the matching field exactly as it was, formatting
	/// included.
	/// </summary>
	public void PlusNewStatus(Status additionStatus)
	{
		if (additionStatus != null) 
		{
			_hp = PlusValue(_hp, additionStatus._hp);
			_hp_per=PlusValue(_hp_per,additionStatus._hp_per);
			_mp=PlusValue(_mp,additionStatus._mp);
			_atk_min=PlusValue(_atk_min,additionStatus._atk_min);
			_atk_max=PlusValue(_atk_max,additionStatus._atk_max);
			_atk_err=PlusValue(_atk_err,additionStatus._atk_err);
			_def=PlusValue(_def,additionStatus._def);
			_def_per=PlusValue(_def_per,additionStatus._def_per);
			_hit=PlusValue(_hit,additionStatus._hit);
			_triple_hit=PlusValue(_triple_hit,additionStatus._triple_hit);
			_quad_hit=PlusValue(_quad_hit,additionStatus._quad_hit);
			_evasion=PlusValue(_evasion,additionStatus._evasion);
			_cri_chance=PlusValue(_cri_chance,additionStatus._cri_chance);
			_cri_dmg=PlusValue(_cri_dmg,additionStatus._cri_dmg);
			_extra_dmg=PlusValue(_extra_dmg,additionStatus._extra_dmg);
			_atk_spd_min=PlusValue(_atk_spd_min,additionStatus._atk_spd_min);
			_atk_spd_max=PlusValue(_atk_spd_max,additionStatus._atk_spd_max);
			_fire_chance=PlusValue(_fire_chance,additionStatus._fire_chance);
			_water_chance=PlusValue(_water_chance,additionStatus._water_chance);
			_earth_chance=PlusValue(_earth_chance,additionStatus._earth_chance);
			_wind_chance=PlusValue(_wind_chance,additionStatus._wind_chance);
			_dark_chance=PlusValue(_dark_chance,additionStatus._dark_chance);
			_light_chance=PlusValue(_light_chance,additionStatus._light_chance);
			_fire_damage=PlusValue(_fire_damage,additionStatus._fire_damage);
			_water_damage=PlusValue(_water_damage,additionStatus._water_damage);
			_earth_damage=PlusValue(_earth_damage,additionStatus._earth_damage);
			_wind_damage=PlusValue(_wind_damage,additionStatus._wind_damage);
			_dark_damage=PlusValue(_dark_damage,additionStatus._dark_damage);
			_light_damage=PlusValue(_light_damage,additionStatus._light_damage);
			_fire_defence=PlusValue(_fire_defence,additionStatus._fire_defence);
			_water_defence=PlusValue(_water_defence,additionStatus._water_defence);
			_earth_defence=PlusValue(_earth_defence,additionStatus._earth_defence);
			_wind_defence=PlusValue(_wind_defence,additionStatus._wind_defence);
			_dark_defence=PlusValue(_dark_defence,additionStatus._dark_defence);
			_light_defence=PlusValue(_light_defence,additionStatus._light_defence);
			_mp_drop_rate=PlusValue(_mp_drop_rate,additionStatus._mp_drop_rate);
			_hp_drop_rate=PlusValue(_hp_drop_rate,additionStatus._hp_drop_rate);
			_mp_drop_amount=PlusValue(_mp_drop_amount,additionStatus._mp_drop_amount);
			_hp_drop_amount=PlusValue(_hp_drop_amount,additionStatus._hp_drop_amount);
			_poison_resis=PlusValue(_poison_resis,additionStatus._poison_resis);
			_stun_resis=PlusValue(_stun_resis,additionStatus._stun_resis);
			_sleep_resis=PlusValue(_sleep_resis,additionStatus._sleep_resis);
			_silent_resis=PlusValue(_silent_resis,additionStatus._silent_resis);
			_weapon_break_resis=PlusValue(_weapon_break_resis,additionStatus._weapon_break_resis);
			_shield_break_resis=PlusValue(_shield_break_resis,additionStatus._shield_break_resis);
			_trap_resis=PlusValue(_trap_resis,additionStatus._trap_resis);
		}
	}

	/// <summary>
	/// Returns value1 unchanged when value2 is empty or exactly "0", so adding "0" never turns an
	/// empty field into "0". Otherwise both sides are parsed as floats, an empty value1 counting as
	/// 0, and the sum goes back through float.ToString: "10" plus "2.5" gives "12.5", "" plus "5"
	/// gives "5", "3" plus "-3" gives "0". A value2 such as "0.0" passes the string check and is
	/// parsed and added.
	/// </summary>
	private string PlusValue(string value1, string value2)
	{
		if (value2!=string.Empty && value2!="0") 
		{
			float _value1 = 0.0f;
			if(value1!=string.Empty)
			{
				_value1 = float.Parse(value1);
			}

			float _value2 = 0.0f;
			if(value2!=string.Empty)
			{
				_value2 = float.Parse(value2);
			}

			// The result is rebuilt from the float, so the original formatting is lost: "05" plus
			// "1" gives "6".
			return (_value1 + _value2).ToString();
		}
		return value1;
	}

	/// <summary>
	/// Scales every stat in place by the same multiplier through MultipleValue, which rounds each
	/// scaled value up to a whole number. A multiplier of exactly 1 leaves all fields as they are,
	/// fractions included.
	/// </summary>
	public void MultipleNewStatus(float multiplier)
	{
		_hp = MultipleValue(_hp, multiplier);
		_hp_per=MultipleValue(_hp_per,multiplier);
		_mp=MultipleValue(_mp,multiplier);
		_atk_min=MultipleValue(_atk_min,multiplier);
		_atk_max=MultipleValue(_atk_max,multiplier);
		_atk_err=MultipleValue(_atk_err,multiplier);
		_def=MultipleValue(_def,multiplier);
		_def_per=MultipleValue(_def_per,multiplier);
		_hit=MultipleValue(_hit,multiplier);
		_triple_hit=MultipleValue(_triple_hit,multiplier);
		_quad_hit=MultipleValue(_quad_hit,multiplier);
		_evasion=MultipleValue(_evasion,multiplier);
		_cri_chance=MultipleValue(_cri_chance,multiplier);
		_cri_dmg=MultipleValue(_cri_dmg,multiplier);
		_extra_dmg=MultipleValue(_extra_dmg,multiplier);
		_atk_spd_min=MultipleValue(_atk_spd_min,multiplier);
		_atk_spd_max=MultipleValue(_atk_spd_max,multiplier);
		_fire_chance=MultipleValue(_fire_chance,multiplier);
		_water_chance=MultipleValue(_water_chance,multiplier);
		_earth_chance=MultipleValue(_earth_chance,multiplier);
		_wind_chance=MultipleValue(_wind_chance,multiplier);
		_dark_chance=MultipleValue(_dark_chance,multiplier);
		_light_chance=MultipleValue(_light_chance,multiplier);
		_fire_damage=MultipleValue(_fire_damage,multiplier);
		_water_damage=MultipleValue(_water_damage,multiplier);
		_earth_damage=MultipleValue(_earth_damage,multiplier);
		_wind_damage=MultipleValue(_wind_damage,multiplier);
		_dark_damage=MultipleValue(_dark_damage,multiplier);
		_light_damage=MultipleValue(_light_damage,multiplier);
		_fire_defence=MultipleValue(_fire_defence,multiplier);
		_water_defence=MultipleValue(_water_defence,multiplier);
		_earth_defence=MultipleValue(_earth_defence,multiplier);
		_wind_defence=MultipleValue(_wind_defence,multiplier);
		_dark_defence=MultipleValue(_dark_defence,multiplier);
		_light_defence=MultipleValue(_light_defence,multiplier);
		_mp_drop_rate=MultipleValue(_mp_drop_rate,multiplier);
		_hp_drop_rate=MultipleValue(_hp_drop_rate,multiplier);
		_mp_drop_amount=MultipleValue(_mp_drop_amount,multiplier);
		_hp_drop_amount=MultipleValue(_hp_drop_amount,multiplier);
		_poison_resis = MultipleValue(_poison_resis, multiplier);
		_stun_resis = MultipleValue(_stun_resis, multiplier);
		_sleep_resis = MultipleValue(_sleep_resis, multiplier);
		_silent_resis = MultipleValue(_silent_resis, multiplier);
		_weapon_break_resis = MultipleValue(_weapon_break_resis, multiplier);
		_shield_break_resis = MultipleValue(_shield_break_resis, multiplier);
		_trap_resis = MultipleValue(_trap_resis, multiplier);
	}

	/// <summary>
	/// Leaves an empty value1, or any value when the multiplier is exactly 1, unchanged. Otherwise
	/// it parses value1, multiplies, and rounds up with Mathf.CeilToInt, so the result is a
	/// whole-number string: "7" times 0.5 is 3.5, returned as "4"; "-7" times 0.5 is -3.5, returned
	/// as "-3"; "12.5" times 2 gives "25".
	/// </summary>
	private string MultipleValue(string value1, float multiplier)
	{
		if (value1!=string.Empty && multiplier!=1f) 
		{
			float _value1 = 0.0f;
			if(value1!=string.Empty)
			{
				_value1 = float.Parse(value1);
			}

			return Mathf.CeilToInt(_value1 * multiplier).ToString();
		}
		return value1;
	}

	/// <summary>
	/// Writes value into one field of oldStatus and returns that same object, because newStatus is
	/// only another reference to it. No other field is reset. When type equals atr the attribute
	/// name picks the field, otherwise type alone does, and a pair matched by neither branch leaves
	/// the object unchanged. The value string is stored as given except for the id rule below.
	/// </summary>
	public Status CheckStatusType(Status oldStatus, string type, string atr, string type_atr, string ref_atr, string value, string id)
	{
		Status newStatus = oldStatus;
		if (id!=string.Empty) 
		{
			// A non-empty id must be at least four characters long, since Substring(3,1) reads its
			// fourth character. A "8" or "9" there requires value to parse as a float and stores
			// it divided by ten, so "25" becomes "2.5".
			if(id.Substring(3,1)=="8" || id.Substring(3,1)=="9")
			{
				value = (float.Parse(value)/10.0f).ToString();
			}
		}
		if (type==atr) {
			// For hp, type_atr chooses between the absolute field and the percent field; any other
			// type_atr writes nothing.
			if (atr == "hp" || atr == "max_hp") 
			{
				if (type_atr == "absolute") {
					newStatus._hp = value;	
				} else if (type_atr == "percent") {
					newStatus._hp_per = value;	
				}
			} else if (atr == "mp" || atr == "max_mp") {
				// mp does not look at type_atr and writes _mp for any of them.
				newStatus._mp = value;
			} else if (atr == "atk") {
				// For atk an absolute value goes to _atk_min and a percent value goes to _atk_max.
				if (type_atr == "absolute") {
					newStatus._atk_min = value;	
				} else if (type_atr == "percent") {
					newStatus._atk_max = value;	
				}
			} else if (atr == "atk_err") {
				newStatus._atk_err = value;
			} else if (atr == "def") {
				if (type_atr == "absolute") {
					newStatus._def = value;	
				} else if (type_atr == "percent") {
					newStatus._def_per = value;	
				}
			} else if (atr == "cri_rate") {
				newStatus._cri_chance = value;
			} else if (atr == "cri_dmg") {
				newStatus._cri_dmg = value;
			} else if (atr == "fire_sph") {
				newStatus._fire_chance = value;
			} else if (atr == "water_sph") {
				newStatus._water_chance = value;
			} else if (atr == "earth_sph") {
				newStatus._earth_chance = value;
			} else if (atr == "wind_sph") {
				newStatus._wind_chance = value;
			} else if (atr == "dark_sph") {
				newStatus._dark_chance = value;
			} else if (atr == "light_sph") {
				newStatus._light_chance = value;
			} else if (atr == "fire_dmg") {
				newStatus._fire_damage = value;
			} else if (atr == "water_dmg") {
				newStatus._water_damage = value;
			} else if (atr == "earth_dmg") {
				newStatus._earth_damage = value;
			} else if (atr == "wind_dmg") {
				newStatus._wind_damage = value;
			} else if (atr == "dark_dmg") {
				newStatus._dark_damage = value;
			} else if (atr == "light_dmg") {
				newStatus._light_damage = value;
			} else if (atr == "fire_def") {
				newStatus._fire_defence = value;
			} else if (atr == "water_def") {
				newStatus._water_defence = value;
			} else if (atr == "earth_def") {
				newStatus._earth_defence = value;
			} else if (atr == "wind_def") {
				newStatus._wind_defence = value;
			} else if (atr == "dark_def") {
				newStatus._dark_defence = value;
			} else if (atr == "light_def") {
				newStatus._light_defence = value;
			} else if (atr == "poison_rst") {
				newStatus._poison_resis = value;
			} else if (atr == "stun_rst") {
				newStatus._stun_resis = value;
			} else if (atr == "sleep_rst") {
				newStatus._sleep_resis = value;
			} else if (atr == "silence_rst") {
				newStatus._silent_resis = value;
			} else if (atr == "weapon_break_rst" || atr=="atk_down_rst") {
				newStatus._weapon_break_resis = value;
			} else if (atr == "shield_break_rst" || atr=="def_down_rst") {
				newStatus._shield_break_resis = value;
			} else if (atr == "mp_crystal_rate") {
				newStatus._mp_drop_rate = value;
			} else if (atr == "mp_crystal_count") {
				newStatus._mp_drop_amount = value;
			} else if (atr == "hp_crystal_rate") {
				newStatus._hp_drop_rate = value;
			} else if (atr == "hp_crystal_count") {
				newStatus._hp_drop_amount = value;
			} else if (atr == "dmg") {
				newStatus._extra_dmg = value;
			} else if (atr == "hit") {
				newStatus._hit = value;
			} else if (atr == "trap_rst") {
				newStatus._trap_resis = value;
			}
		}else if (type == "spread_dmg" || type == "all_dmg" || type == "same_row_dmg" || type=="bomb_dmg" || type=="dmg") {
			newStatus._extra_dmg = value;
		}else if (type == "remaining_dmg") {
			newStatus._def_per = value;
		}else if (type == "poison") {
			newStatus._hp_per = value;
		}else if (type == "random_dmg") {
			newStatus._atk_max = value;
		}else if (type == "regen") {
			newStatus._hp_per = value;
		}else if (type == "triple_atk_rate") {
			newStatus._triple_hit = value;
			// Setting a triple or quadruple attack rate also overwrites _hit with the count "3" or
			// "4", replacing any earlier hit value.
			newStatus._hit = "3";
		}else if (type == "quad_atk_rate") {
			newStatus._quad_hit = value;
			newStatus._hit = "4";
		}else if (type == "hit") {
			newStatus._hit = value;
		}




		return newStatus;
	}

	/// <summary>
	/// Clamps chosen stats to fixed upper limits in place: critical chance 70, critical damage and
	/// each elemental damage 500, each elemental defence 75, each elemental chance 1500, HP drop
	/// rate 35 and amount 15, MP drop rate 50 and amount 25, and six resistances 100. There is no
	/// lower bound, so negative values stay as they are.
	/// </summary>
	public void CheckStatusWithCap()
	{
		//limit cap

		int tryParse = 0;
		// Each check uses int.TryParse, so an empty string or a value with a fraction such as
		// "80.5" fails to parse and is left as it is. tryParse is shared by all checks and only
		// read right after a successful parse has set it.
		if (int.TryParse (_cri_chance, out tryParse)) {
			if(tryParse > 70)
			{
				_cri_chance = "70";
			}
		}
		if (int.TryParse (_cri_dmg, out tryParse)) {
			if(tryParse > 500)
			{
				_cri_dmg = "500";
			}
		}
		if (int.TryParse (_fire_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_fire_damage = "500";
			}
		}
		if (int.TryParse (_water_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_water_damage = "500";
			}
		}
		if (int.TryParse (_earth_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_earth_damage = "500";
			}
		}
		if (int.TryParse (_wind_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_wind_damage = "500";
			}
		}
		if (int.TryParse (_dark_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_dark_damage = "500";
			}
		}
		if (int.TryParse (_light_damage, out tryParse)) {
			if(tryParse > 500)
			{
				_light_damage = "500";
			}
		}
		if (int.TryParse (_fire_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_fire_defence = "75";
			}
		}
		if (int.TryParse (_water_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_water_defence = "75";
			}
		}
		if (int.TryParse (_earth_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_earth_defence = "75";
			}
		}
		if (int.TryParse (_wind_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_wind_defence = "75";
			}
		}
		if (int.TryParse (_dark_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_dark_defence = "75";
			}
		}
		if (int.TryParse (_light_defence, out tryParse)) {
			if(tryParse > 75)
			{
				_light_defence = "75";
			}
		}
		// The comparison is strictly greater: "2000" is rewritten as "1500", while "1500" itself
		// is kept.
		if (int.TryParse (_fire_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_fire_chance = "1500";
			}
		}
		if (int.TryParse (_water_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_water_chance = "1500";
			}
		}
		if (int.TryParse (_earth_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_earth_chance = "1500";
			}
		}
		if (int.TryParse (_wind_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_wind_chance = "1500";
			}
		}
		if (int.TryParse (_dark_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_dark_chance = "1500";
			}
		}
		if (int.TryParse (_light_chance, out tryParse)) {
			if(tryParse > 1500)
			{
				_light_chance = "1500";
			}
		}
		// HP and MP drops have separate caps, so a rate of "40" becomes "35" for HP but stays "40"
		// for MP.
		if (int.TryParse (_hp_drop_rate, out tryParse)) {
			if(tryParse > 35)
			{
				_hp_drop_rate = "35";
			}
		}
		if (int.TryParse (_hp_drop_amount, out tryParse)) {
			if(tryParse > 15)
			{
				_hp_drop_amount = "15";
			}
		}
		if (int.TryParse (_mp_drop_rate, out tryParse)) {
			if(tryParse > 50)
			{
				_mp_drop_rate = "50";
			}
		}
		if (int.TryParse (_mp_drop_amount, out tryParse)) {
			if(tryParse > 25)
			{
				_mp_drop_amount = "25";
			}
		}
		// The six resistances share a cap of 100; _trap_resis is not among the fields checked
		// here.
		if (int.TryParse (_poison_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_poison_resis = "100";
			}
		}
		if (int.TryParse (_stun_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_stun_resis = "100";
			}
		}
		if (int.TryParse (_silent_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_silent_resis = "100";
			}
		}
		if (int.TryParse (_sleep_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_sleep_resis = "100";
			}
		}
		if (int.TryParse (_weapon_break_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_weapon_break_resis = "100";
			}
		}
		if (int.TryParse (_shield_break_resis, out tryParse)) {
			if(tryParse > 100)
			{
				_shield_break_resis = "100";
			}
		}
	}

}
