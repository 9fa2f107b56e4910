/*
 * Each calculate method looks up one row through the cached CharacterManager and copies its Status
 * into the int fields via SetStatus. It then rebuilds Stat_Skill from CreateSkill, with the plain
 * attack first. Every call overwrites all stats and the attack array, so the component holds only
 * the last monster or enemy it was given.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a battle monster and turns its table row (or, for a PvP enemy, the enemy character)
/// into the whole-number stats and attack list Monster_Action reads. The first attack is the plain
/// attack, id "1" (attack index 0 is the basic attack); the monster's skills or the PvP enemy's
/// learned combos follow.
/// </summary>
public class Monster_Stat_Calculate : MonoBehaviour
{
	/// <summary>
	/// One attack: weight among the attacks, damage range, and how its hits land.
	/// </summary>
	public struct Monster_Skill
	{
		public string id;
		public string name;
		public string animatename;
		public string type;
		/// <summary>
		/// Weight among the attacks: a monster skill's _use_count, or 1 for the plain attack and
		/// PvP combos.
		/// </summary>
		public int percent;
		public int damage;
		public int damage_error;
		public float attack_hit_delay;
		/// <summary>
		/// Number of hits, spaced attack_hit_period apart after attack_hit_delay.
		/// </summary>
		public int attack_hit;
		public float attack_hit_period;
	}

	/// <summary>
	/// Wind-up before an attack's first hit, and the gap between hits of a multi-hit attack.
	/// </summary>
	public const float ATTACK_HIT_DELAY = 1f;
	public const float ATTACK_HIT_PERIOD = 0.2f;

	public string Element;
	public int Stat_Hp, Stat_Manapoint, Stat_Exp, Stat_Exp_Job, Stat_Gold, Speed_Min, Speed_Max;
	public int Stat_Defence, Stat_Attack_Error, Stat_Critical_chance, Stat_Critical_damage;
	public int Poison_Resis, Stun_Resis, Sleep_Resis, Silent_Resis;
	public int Stat_Fire_DMG, Stat_Water_DMG, Stat_Earth_DMG, Stat_Wind_DMG, Stat_Dark_DMG, Stat_Light_DMG;
	public int Stat_Fire_DEF, Stat_Water_DEF, Stat_Earth_DEF, Stat_Wind_DEF, Stat_Dark_DEF, Stat_Light_DEF;
	public int Stat_MP_Drop_Rate, Stat_MP_Drop_Amount, Stat_HP_Drop_Rate, Stat_HP_Drop_Amount;
	/// <summary>
	/// Empty until one of the calculate methods has run.
	/// </summary>
	public Monster_Skill[] Stat_Skill = new Monster_Skill[0];

	private CharacterManager characterManager;

	private CharacterManager Get_CharacterManager()
	{
		// Looked up by name once, then cached for later calls.
		if (characterManager == null)
		{
			characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		}
		return characterManager;
	}

	public MonsterCharacter Monster_Calculate_BaseStat(string monsterId)
	{
		// An id missing from _monsterList leaves monster null, and the next line throws.
		MonsterCharacter monster = Get_CharacterManager()._monsterList.Find(x => x._id == monsterId);
		// This has to run before the plain attack is built, because that attack reads
		// Stat_Attack_Error.
		SetStatus(monster._status);
		Element = monster._element;
		Stat_Exp = ToInt(monster._exp);
		Stat_Exp_Job = ToInt(monster._exp_job);
		Stat_Gold = ToInt(monster._gold);
		List<Monster_Skill> skillList = new List<Monster_Skill>();
		// For example, _atk_min "12.6" gives a plain attack of damage 13 with weight 1 and one
		// hit.
		skillList.Add(CreateSkill("1", "attack", "Attack", "attack", 1, ToInt(monster._status._atk_min), Stat_Attack_Error, 1));
		foreach (Skill skill in monster._skillList)
		{
			Status skillStatus = skill._status;
			// A skill with no status gets damage 0, error 0 and a single hit.
			skillList.Add(CreateSkill(skill._id, skill._name, skill._animate_name, skill._type, ToInt(skill._use_count),
				skillStatus == null ? 0 : ToInt(skillStatus._atk_min), skillStatus == null ? 0 : ToInt(skillStatus._atk_err),
				skillStatus == null ? 1 : ToInt(skillStatus._hit)));
		}
		Stat_Skill = skillList.ToArray();
		return monster;
	}

	public PlayerCharacter PvPEnemy_Calculate_BaseStat(string enemyId)
	{
		PlayerCharacter enemy = Get_CharacterManager().GetPvPEnemyCharacter(enemyId);
		SetStatus(enemy._status);
		// Element, experience and gold are reset, so a monster loaded earlier on this component
		// doesn't leave its rewards behind.
		Element = string.Empty;
		Stat_Exp = 0;
		Stat_Exp_Job = 0;
		Stat_Gold = 0;
		List<Monster_Skill> skillList = new List<Monster_Skill>();
		skillList.Add(CreateSkill("1", "attack", "Attack", "attack", 1, ToInt(enemy._status._atk_min), Stat_Attack_Error, 1));
		foreach (Skill skill in enemy._learnSkillList)
		{
			// Each learned combo copies the plain attack's damage, error, weight and single hit;
			// only the id, name, animation and type differ.
			skillList.Add(CreateSkill(skill._id, skill._name, skill._animate_name, skill._type, 1,
				ToInt(enemy._status._atk_min), Stat_Attack_Error, 1));
		}
		Stat_Skill = skillList.ToArray();
		return enemy;
	}

	private void SetStatus(Status status)
	{
		Stat_Hp = ToInt(status._hp);
		Stat_Manapoint = ToInt(status._mp);
		Stat_Defence = ToInt(status._def);
		Stat_Attack_Error = ToInt(status._atk_err);
		Stat_Critical_chance = ToInt(status._cri_chance);
		Stat_Critical_damage = ToInt(status._cri_dmg);
		Speed_Min = ToInt(status._atk_spd_min);
		// The maximum is never below the minimum: a min of 8 and a max of 5 give a Speed_Max of 8.
		Speed_Max = Mathf.Max(Speed_Min, ToInt(status._atk_spd_max));
		Poison_Resis = ToInt(status._poison_resis);
		Stun_Resis = ToInt(status._stun_resis);
		Sleep_Resis = ToInt(status._sleep_resis);
		Silent_Resis = ToInt(status._silent_resis);
		Stat_Fire_DMG = ToInt(status._fire_damage);
		Stat_Water_DMG = ToInt(status._water_damage);
		Stat_Earth_DMG = ToInt(status._earth_damage);
		Stat_Wind_DMG = ToInt(status._wind_damage);
		Stat_Dark_DMG = ToInt(status._dark_damage);
		Stat_Light_DMG = ToInt(status._light_damage);
		Stat_Fire_DEF = ToInt(status._fire_defence);
		Stat_Water_DEF = ToInt(status._water_defence);
		Stat_Earth_DEF = ToInt(status._earth_defence);
		Stat_Wind_DEF = ToInt(status._wind_defence);
		Stat_Dark_DEF = ToInt(status._dark_defence);
		Stat_Light_DEF = ToInt(status._light_defence);
		Stat_MP_Drop_Rate = ToInt(status._mp_drop_rate);
		Stat_MP_Drop_Amount = ToInt(status._mp_drop_amount);
		Stat_HP_Drop_Rate = ToInt(status._hp_drop_rate);
		Stat_HP_Drop_Amount = ToInt(status._hp_drop_amount);
	}

	private static Monster_Skill CreateSkill(string id, string name, string animatename, string type, int percent, int damage, int damageError, int hit)
	{
		Monster_Skill skill = new Monster_Skill();
		skill.id = id;
		skill.name = name;
		skill.animatename = animatename;
		skill.type = type;
		skill.percent = percent;
		skill.damage = damage;
		skill.damage_error = damageError;
		skill.attack_hit = hit;
		skill.attack_hit_delay = ATTACK_HIT_DELAY;
		skill.attack_hit_period = ATTACK_HIT_PERIOD;
		return skill;
	}

	/// <summary>
	/// Stats are text; an unset (empty) stat counts as 0 and decimals round to the nearest whole.
	/// </summary>
	public static int ToInt(string value)
	{
		// Mathf.RoundToInt sends .5 to the even neighbour, so "2.5" gives 2 and "3.5" gives 4.
		// float.Parse follows the current culture and throws on text that is not a number.
		return string.IsNullOrEmpty(value) ? 0 : Mathf.RoundToInt(float.Parse(value));
	}
}
