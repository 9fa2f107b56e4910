/*
 * Computes battle damage and status-effect outcomes for both sides of a fight. It works through
 * two shared STATUS_DATA scratch records, player and enemy, which are rebuilt from the main
 * character, the acting monster and their active buff lists before each calculation.
 * Calculate_Player_Damage and Calculate_Monster_Damage are the entry points: they refresh those
 * records, split a skill's action type into words, and send each part either to a damage formula
 * or to a status-effect pass. The damage formula applies a random spread, a critical, item
 * percentages, an element ratio and flat defence, with a floor of 1. The status-effect pass rolls
 * chance against resistance and attaches BuffData objects to the character or a monster. Manager
 * components are found by scene path on first use, and several helpers use character,
 * characterManager or enemy without looking them up, so the refresh calls must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Calculate_Damage : MonoBehaviour
{
	/// <summary>
	/// Prototype cloned with Instantiate for every BuffData built in
	/// EDIT_StatusEffectList_BuffData, both for an effect itself and for its linked target effect;
	/// the clones are later parented under a character or monster, or destroyed, by the
	/// status-effect passes.
	/// </summary>
	public BuffData BUFFDATA;
	public Status STATUS_PROTOTYPE;
	/// <summary>
	/// Main character component, assigned only by GET_PlayerStatus; most methods here dereference
	/// it directly, so GET_PlayerStatus has to have run at least once before them.
	/// </summary>
	private Character_Action character;
    /// <summary>
    /// Assigned only in GET_PlayerStatusAfterCalculateStatusEffect; the item, buff and PvP lookups
    /// use it without a null check, so that method must have run first.
    /// </summary>
    private CharacterManager characterManager;
    /// <summary>
    /// Found lazily by scene path in the item and status-effect helpers;
    /// EDIT_StatusEffectList_BuffData and CalculateElementResist use it as already found, so they
    /// rely on an earlier caller having looked it up.
    /// </summary>
    private StatusEffectManager statusEffectManager;
    private ItemManager itemManager;
    /// <summary>
    /// Looked up in Calculate_ComboAndSkill_Status and in both damage entry points; the non-PvP
    /// branch of Calculate_StatusEffectFromMonsterAction uses it as already found.
    /// </summary>
    private SkillManager skillManager;
    /// <summary>
    /// Sphere panel component found once in Start; it supplies the element-combo ratios, the attack
    /// pattern string and the sphere counts used by the player damage paths.
    /// </summary>
    private GenSphere generator;

	/// <summary>
	/// Scratch stats for the main character, overwritten by GET_PlayerStatus and then raised by its
	/// buffs; every damage, element and resistance helper reads this copy rather than the character
	/// component.
	/// </summary>
	private STATUS_DATA player;
	/// <summary>
	/// Scratch stats for whichever monster GET_MonsterStatus loaded last; multi-target loops reload
	/// it for each monster because the damage and resistance helpers read it implicitly.
	/// </summary>
	private STATUS_DATA enemy;

	// New Status data
	private List<string> BUFFDATA_CHECKLIST_1 =  new List<string>(){
        "poison", "stun", "sleep", "silence", "weapon_break", "shield_break", "combo_break", "duration", "spread_dmg", "remaining_dmg", 
        "triple_atk_rate", "quad_atk_rate", "stack", "bomb_dmg", "counter", "force_walk", 
        "regen", "dmg", "hit", "all_dmg", "same_row_dmg", "chance", "ramdom_dmg", "bomb", "float"
    };

    /// <summary>
    /// Buff types kept as once-duration effects by GET_StatusEffectList_BuffData and left out of
    /// the stat block by GET_StatusEffectList_Status.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_2 =  new List<string>(){
        "bomb", "counter", "stack", "chance"
    };

    /// <summary>
    /// Types that raise a buff controller's countBadCondition when the first buff with that icon or
    /// type is attached.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_3 =  new List<string>(){
        "poison", "sleep", "stun"
    };

    /// <summary>
    /// A buff of this type copies its _life_time into currentComboDuration in both SET_ methods,
    /// whether or not it is new.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_4 =  new List<string>(){
        "counter"
    };

    private List<string> BUFFDATA_CHECKLIST_5 =  new List<string>(){
        "poison", "stun", "sleep", "silence", "weapon_break", "shield_break", "combo_break"
    };

    /// <summary>
    /// Effect types kept by GET_StatusEffectList_SpecialList, which are the only ones the special
    /// attack and special heal actions read.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_6 =  new List<string>(){
        "dmg", "max_hp"
    };

    /// <summary>
    /// Item effect types summed by the extra-damage helpers (list number 7); each one matches one
    /// kind of target.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_7 =  new List<string>(){
        "monster_dmg", "boss_dmg", "player_dmg"
    };

    /// <summary>
    /// Item effect types summed by the extra-defence helpers (list number 8), matched to the
    /// attacker's kind in the same way.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_8 =  new List<string>(){
        "monster_def", "boss_def", "player_def"
    };

    /// <summary>
    /// Buff types whose resistance comes from CalculateElementResist instead of a fixed resistance
    /// stat.
    /// </summary>
    private List<string> BUFFDATA_CHECKLIST_9 =  new List<string>(){
        "fire_sph", "water_sph", "earth_sph", "wind_sph", "light_sph", "dark_sph",
        "fire_dmg", "water_dmg", "earth_dmg", "wind_dmg", "light_dmg", "dark_dmg", 
        "fire_def", "water_def", "earth_def", "wind_def", "light_def", "dark_def"
    };

    /// <summary>
    /// Duration types whose buffs are folded into player and monster stats; buffs with any other
    /// duration type are left out of the fold.
    /// </summary>
    private List<string> DURATIONTYPE_CHECKLIST_1 =  new List<string>(){
        "battle", "battle_time", "time"
    };

    private List<string> SKILL_CHECKLIST_1 = new List<string>(){
        "3305", "3401"
    };

    /// <summary>
    /// Talent ids searched, in learned order, when a group-3305 skill is resolved without the extra
    /// condition; the first learned match supplies that skill's effects.
    /// </summary>
    private List<string> TALENT_CHECKLIST_1 = new List<string>(){
        "3050110", "3050111", "3050112", "3050113", "3050114", "3050115"
    }; // Key sphere airborne change

    /// <summary>
    /// Raised by the Deadly coroutines so that GET_StatusEffectList_All takes its general path for
    /// groups 3305 and 3401 and strips their special effect; it is lowered again only inside that
    /// method's character branch.
    /// </summary>
    private bool isExtraCondition = false;

    public enum STATUSTYPE {
        ATTACK,
        DEFENCE
    }

    /// <summary>
    /// Runs once when the component starts, so every player-damage path depends on a GameObject
    /// named Sphere_Panel carrying GenSphere being in the scene at that moment.
    /// </summary>
    private void Start(){
        generator = (GenSphere)GameObject.Find("Sphere_Panel").GetComponent("GenSphere");
    }

    /// <summary>
    /// Value type: assigning player or enemy to a local copies it, and a new instance has every
    /// number at zero and ACTION_TYPE null. Percent fields hold whole percentages, e.g. a
    /// STAT_CRITICAL_DAMAGE of 150 multiplies damage by 1.5. ACTION_TYPE carries a skill's code
    /// type string, which the damage entry points split on '/' and '_'.
    /// </summary>
    public struct STATUS_DATA
    {
        public int JOB_LEVEL;
        public int STAT_HITPOINT;
        public int STAT_HITPOINT_PERCENT;
        public int STAT_MANAPOINT;
        public int STAT_ATTACK;
        public int STAT_ATTACK_PERCENT;
        /// <summary>
        /// Half-width of the random damage spread in percent: 10 draws from 90% up to just under
        /// 110% of the base value.
        /// </summary>
        public int STAT_ATTACK_ERROR;
        public int STAT_CRITICAL_CHANCE;
        public int STAT_CRITICAL_DAMAGE;
        public int STAT_EXTRA_DAMAGE;
        public int STAT_DEFENCE;
        public int STAT_DEFENCE_PERCENT;
        public int STAT_HIT;
        /// <summary>
        /// Percent chances read by group-3301 multihit; quad is tested first, then triple as part
        /// of a combined band.
        /// </summary>
        public int STAT_TRIPLE_HIT_RATE;
        public int STAT_QUAD_HIT_RATE;
        public int STAT_FIRE_DMG;
        public int STAT_WATER_DMG;
        public int STAT_EARTH_DMG;
        public int STAT_WIND_DMG;
        public int STAT_DARK_DMG;
        public int STAT_LIGHT_DMG;
        public int STAT_FIRE_DEF;
        public int STAT_WATER_DEF;
        public int STAT_EARTH_DEF;
        public int STAT_WIND_DEF;
        public int STAT_DARK_DEF;
        public int STAT_LIGHT_DEF;
        public int STAT_MP_DROP_RATE;
        public int STAT_HP_DROP_RATE;
        public int STAT_MP_DROP_AMOUNT;
        public int STAT_HP_DROP_AMOUNT;
        public int STAT_POISON_RESIS;
        public int STAT_STUN_RESIS;
        public int STAT_SLEEP_RESIS;
        public int STAT_SILENT_RESIS;
        public int STAT_WEAPON_BREAK_RESIS;
        public int STAT_SHIELD_BREAK_RESIS;

        public string ACTION_TYPE;
    }

    /// <summary>
    /// Loads one attack row of a monster into enemy and then folds the monster's buffs in, so
    /// attackIndex must be valid for both Attack_min and Attack_max.
    /// </summary>
    void GET_MonsterStatus(Monster_Action monster, int attackIndex)
    {
        // Attack_min supplies the base attack and Attack_max the ± percentage used as the spread,
        // both taken from row attackIndex.
        enemy.STAT_ATTACK = monster.Attack_min[attackIndex];
        enemy.STAT_ATTACK_ERROR = monster.Attack_max[attackIndex];
        enemy.STAT_DEFENCE = monster.Defence; 
        enemy.STAT_POISON_RESIS = monster.Poison_Resis; 
        enemy.STAT_STUN_RESIS = monster.Stun_Resis; 
        enemy.STAT_SLEEP_RESIS = monster.Sleep_Resis; 
        enemy.STAT_SILENT_RESIS = monster.Silent_Resis; 
        enemy.STAT_WEAPON_BREAK_RESIS = monster.Weaponbreak_Resis; 
        enemy.STAT_SHIELD_BREAK_RESIS = monster.Shieldbreak_Resis; 
        enemy.STAT_FIRE_DMG = monster.Stat_Fire_DMG;
        enemy.STAT_WATER_DMG = monster.Stat_Water_DMG;
        enemy.STAT_EARTH_DMG = monster.Stat_Earth_DMG;
        enemy.STAT_WIND_DMG = monster.Stat_Wind_DMG;
        enemy.STAT_DARK_DMG = monster.Stat_Dark_DMG;
        enemy.STAT_LIGHT_DMG = monster.Stat_Light_DMG;
        enemy.STAT_FIRE_DEF = monster.Stat_Fire_DEF;
        enemy.STAT_WATER_DEF = monster.Stat_Water_DEF;
        enemy.STAT_EARTH_DEF = monster.Stat_Earth_DEF;
        enemy.STAT_WIND_DEF = monster.Stat_Wind_DEF;
        enemy.STAT_DARK_DEF = monster.Stat_Dark_DEF;
        enemy.STAT_LIGHT_DEF = monster.Stat_Light_DEF;

        // Only PvP enemies carry critical and sphere-drop stats, which matches the normal monster
        // attack rolling a critical only for PvP enemies.
        if(monster.isPvPEnemy){
            enemy.STAT_CRITICAL_CHANCE = monster.Stat_Critical_chance;
            enemy.STAT_CRITICAL_DAMAGE = monster.Stat_Critical_damage;
            enemy.STAT_MP_DROP_RATE = monster.Stat_MP_Drop_Rate;
            enemy.STAT_MP_DROP_AMOUNT = monster.Stat_MP_Drop_Amount;
            enemy.STAT_HP_DROP_RATE = monster.Stat_HP_Drop_Rate;
            enemy.STAT_HP_DROP_AMOUNT = monster.Stat_HP_Drop_Amount;
        }

        // Must come after the base copy: the buff fold adds onto the values just loaded, and its
        // percent step scales their sum.
        GET_MonsterStatusAfterCalculateStatusEffect(monster);
    }

    /// <summary>
    /// Sums the monster's counted buffs into a zeroed STATUS_DATA and then adds that total onto
    /// enemy. Each field is parsed with float.Parse and rounded by Mathf.RoundToInt, so 12.4 adds
    /// 12 and an exact half goes to the even integer. An empty or non-numeric field throws
    /// FormatException and aborts the whole fold.
    /// </summary>
    void GET_MonsterStatusAfterCalculateStatusEffect(Monster_Action monster){
        // Calculate Status Effect
        STATUS_DATA buffDataStat = new STATUS_DATA();
        for(int i=0; i<monster._buffDataList.Count; i++){
            string buffType = monster._buffDataList[i]._buffType;
            string durationType = monster._buffDataList[i]._duration_type;
            // Checklist for avoid calculate duration type == "duration"
            if(!CheckBuffDataTypeWithCheckList(buffType, 1) && CheckDurationTypeWithCheckList(durationType, 1)){
                // Set stat variable
                buffDataStat.STAT_ATTACK += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._atk_min));
                // _atk_max is summed as an attack percentage here, not as a maximum.
                buffDataStat.STAT_ATTACK_PERCENT += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._atk_max));
                buffDataStat.STAT_DEFENCE += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._def));
                buffDataStat.STAT_DEFENCE_PERCENT += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._def_per));
                buffDataStat.STAT_POISON_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._poison_resis));
                buffDataStat.STAT_STUN_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._stun_resis));
                buffDataStat.STAT_SLEEP_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._sleep_resis));
                buffDataStat.STAT_SILENT_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._silent_resis));
                buffDataStat.STAT_WEAPON_BREAK_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._weapon_break_resis));
                buffDataStat.STAT_SHIELD_BREAK_RESIS += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._shield_break_resis));
                buffDataStat.STAT_FIRE_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._fire_damage));
                buffDataStat.STAT_WATER_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._water_damage));
                buffDataStat.STAT_EARTH_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._earth_damage));
                buffDataStat.STAT_WIND_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._wind_damage));
                buffDataStat.STAT_DARK_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._dark_damage));
                buffDataStat.STAT_LIGHT_DMG += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._light_damage));
                buffDataStat.STAT_FIRE_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._fire_defence));
                buffDataStat.STAT_WATER_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._water_defence));
                buffDataStat.STAT_EARTH_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._earth_defence));
                buffDataStat.STAT_WIND_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._wind_defence));
                buffDataStat.STAT_DARK_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._dark_defence));
                buffDataStat.STAT_LIGHT_DEF += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._light_defence));
                
                // Critical and drop buffs are counted only for PvP enemies, mirroring the base
                // copy.
                if(monster.isPvPEnemy){
                    buffDataStat.STAT_CRITICAL_CHANCE += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._cri_chance)); 
                    buffDataStat.STAT_CRITICAL_DAMAGE += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._cri_dmg));
                    buffDataStat.STAT_MP_DROP_RATE += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._mp_drop_rate)); 
                    buffDataStat.STAT_MP_DROP_AMOUNT += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._mp_drop_amount));
                    buffDataStat.STAT_HP_DROP_RATE += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._hp_drop_rate));
                    buffDataStat.STAT_HP_DROP_AMOUNT += Mathf.RoundToInt(float.Parse(monster._buffDataList[i]._status._hp_drop_amount));   
                }
            }
        }

        // Merge Data
        enemy.STAT_ATTACK +=  buffDataStat.STAT_ATTACK;
        // The percent is applied after the flat bonus and on the already raised value, then
        // truncated: base 100 with +20 flat and +10% gives 120 + (int)(0.10 * 120) = 132.
        enemy.STAT_ATTACK +=  (int) (buffDataStat.STAT_ATTACK_PERCENT / 100.0f * enemy.STAT_ATTACK);
        enemy.STAT_DEFENCE += buffDataStat.STAT_DEFENCE;
        // Defence follows the same flat-then-percent order: 50 with +10 and +20% becomes 60 + 12 =
        // 72.
        enemy.STAT_DEFENCE += (int) (buffDataStat.STAT_DEFENCE_PERCENT / 100.0f * enemy.STAT_DEFENCE);
        enemy.STAT_POISON_RESIS += buffDataStat.STAT_POISON_RESIS; 
        enemy.STAT_STUN_RESIS += buffDataStat.STAT_STUN_RESIS; 
        enemy.STAT_SLEEP_RESIS += buffDataStat.STAT_SLEEP_RESIS; 
        enemy.STAT_SILENT_RESIS += buffDataStat.STAT_SILENT_RESIS; 
        enemy.STAT_WEAPON_BREAK_RESIS += buffDataStat.STAT_WEAPON_BREAK_RESIS; 
        enemy.STAT_SHIELD_BREAK_RESIS += buffDataStat.STAT_SHIELD_BREAK_RESIS; 
        enemy.STAT_FIRE_DMG += buffDataStat.STAT_FIRE_DMG;
        enemy.STAT_WATER_DMG += buffDataStat.STAT_WATER_DMG;
        enemy.STAT_EARTH_DMG += buffDataStat.STAT_EARTH_DMG;
        enemy.STAT_WIND_DMG += buffDataStat.STAT_WIND_DMG;
        enemy.STAT_DARK_DMG += buffDataStat.STAT_DARK_DMG;
        enemy.STAT_LIGHT_DMG += buffDataStat.STAT_LIGHT_DMG;
        enemy.STAT_FIRE_DEF += buffDataStat.STAT_FIRE_DEF;
        enemy.STAT_WATER_DEF += buffDataStat.STAT_WATER_DEF;
        enemy.STAT_EARTH_DEF += buffDataStat.STAT_EARTH_DEF;
        enemy.STAT_WIND_DEF += buffDataStat.STAT_WIND_DEF;
        enemy.STAT_DARK_DEF += buffDataStat.STAT_DARK_DEF;
        enemy.STAT_LIGHT_DEF += buffDataStat.STAT_LIGHT_DEF;

        if(monster.isPvPEnemy){
            enemy.STAT_CRITICAL_CHANCE += buffDataStat.STAT_CRITICAL_CHANCE; 
            enemy.STAT_CRITICAL_DAMAGE += buffDataStat.STAT_CRITICAL_DAMAGE;
            enemy.STAT_MP_DROP_RATE += buffDataStat.STAT_MP_DROP_RATE; 
            enemy.STAT_MP_DROP_AMOUNT += buffDataStat.STAT_MP_DROP_AMOUNT;
            enemy.STAT_HP_DROP_RATE += buffDataStat.STAT_HP_DROP_RATE;
            enemy.STAT_HP_DROP_AMOUNT += buffDataStat.STAT_HP_DROP_AMOUNT;   
        }
    }

    /// <summary>
    /// Normal monster attack on the player; targetMonster is the attacker here. Steps run in a
    /// fixed order: random spread, critical, item percentage bonuses, element defence ratio, then
    /// flat player defence with a floor of 1. It reads enemy for the attacker and player for the
    /// defender, so both must already be loaded for this attack.
    /// </summary>
    private int Calculate_Monster_DamageWithElement(bool isCalculateElement, Monster_Action targetMonster, bool isCritical)
    {
        GameLogUtility.Log_Battle("Monster => BASE ATK = "+enemy.STAT_ATTACK+" ATK Error = "+enemy.STAT_ATTACK_ERROR, 4);
        // Random.Range with ints excludes the upper bound: ATK 200 with error 10 gives 180 to 219.
        // With error 0 both bounds are equal and 200 is returned.
        int totalDamage = Random.Range(((int)(enemy.STAT_ATTACK*(100-enemy.STAT_ATTACK_ERROR)/100.0f)), ((int)(enemy.STAT_ATTACK*(100+enemy.STAT_ATTACK_ERROR)/100.0f)));

        // Step 1 critical
        if(isCritical){
            GameLogUtility.Log_Battle("Monster => DMG = "+totalDamage+" CRIDMG = "+enemy.STAT_CRITICAL_CHANCE, 4);

            // Critical damage is a whole percentage applied as a multiplier and truncated: 219 at
            // 150 becomes 328.
            totalDamage = (int)(totalDamage * (enemy.STAT_CRITICAL_DAMAGE/100.0f));
        }
        GameLogUtility.Log_Battle("Monster => DMG after cri = "+totalDamage, 4);

        // Step 2 extra ability
        if(targetMonster.isPvPEnemy){
            // PvP attackers add their own equipment's player_dmg percentage before the player's
            // item defence is subtracted.
            totalDamage = Calculate_ExtraDamageFromMonsterItem(targetMonster, totalDamage);
        }
        // Called for every kind of attacker; the player's monster_def, boss_def or player_def
        // total is chosen by the attacker's kind.
        totalDamage = Calculate_ExtraDefenceFromPlayerItem(targetMonster, totalDamage);

        // Step 3 element
        if(isCalculateElement){
            // The element ratio is 1 minus the player's defence percentage for the attacker's
            // element, rounded up after multiplying: fire defence 25 turns 300 into 225. An
            // element name outside the six gives ratio 1.
            totalDamage = Mathf.CeilToInt(totalDamage * SelectPlayerElementDefence(targetMonster.element));
        } 
        GameLogUtility.Log_Battle("Monster => DMG after element = "+totalDamage+" player DEF = "+player.STAT_DEFENCE, 4);

        // Step 4 remove defense
        totalDamage -= player.STAT_DEFENCE;

        // Flat defence can push damage below zero; every hit still deals at least 1, so 40 damage
        // against 60 defence gives 1.
        if(totalDamage < 1)
            totalDamage = 1;

        GameLogUtility.Log_Battle("Monster => result DMG = "+totalDamage, 4);

        return totalDamage;
    }

    /// <summary>
    /// Damage for a monster skill: the skill's flat and percent attack are added to the monster's
    /// attack, then the same spread, critical, item and defence steps as a normal attack follow.
    /// Unlike the normal attack it rolls its own critical, with the monster's and the skill's
    /// chances combined. The element step depends on whether the attacker is a PvP enemy and
    /// whether element counts.
    /// </summary>
    private int Calculate_MonsterSkill_Damage(STATUS_DATA attackStatus, bool isCalculateElement, Monster_Action targetMonster)
    {
        GameLogUtility.Log_Battle("Monster => BASE ATK = "+enemy.STAT_ATTACK+" SKILL ATK = "+attackStatus.STAT_ATTACK+""+" SKILL ATK% = "+attackStatus.STAT_ATTACK_PERCENT, 4);
        // Example: monster ATK 200 with skill +50 and +20% gives ceil(200 + 50 + 0.2 * 200) = 290
        // before the spread.
        int totalDamage = Mathf.CeilToInt(enemy.STAT_ATTACK + attackStatus.STAT_ATTACK + (attackStatus.STAT_ATTACK_PERCENT/100.0f) * enemy.STAT_ATTACK);
        totalDamage = Random.Range(((int)(totalDamage*(100-enemy.STAT_ATTACK_ERROR)/100.0f)), ((int)(totalDamage*(100+enemy.STAT_ATTACK_ERROR)/100.0f)));

        // Step 1 critical
        GameLogUtility.Log_Battle("Monster => DMG = "+totalDamage+" CRI% = "+enemy.STAT_CRITICAL_CHANCE+" CRIDMG = "+attackStatus.STAT_CRITICAL_CHANCE, 4);
        // Random.Range(0,100) yields 0 to 99, so a combined chance of 30 crits on 30 of the 100
        // values and 100 or more always crits. The multiplier also adds the skill's critical
        // damage to the monster's.
        if(Random.Range(0,100) < enemy.STAT_CRITICAL_CHANCE+attackStatus.STAT_CRITICAL_CHANCE)    {
            totalDamage = (int)(totalDamage * ((enemy.STAT_CRITICAL_DAMAGE + attackStatus.STAT_CRITICAL_DAMAGE)/100.0f));
        }
        GameLogUtility.Log_Battle("Monster => DMG after cri = "+totalDamage, 4);

        // Step 2 extra ability
        if(targetMonster.isPvPEnemy){
            totalDamage = Calculate_ExtraDamageFromMonsterItem(targetMonster, totalDamage);
        }
        totalDamage = Calculate_ExtraDefenceFromPlayerItem(targetMonster, totalDamage);
        // Step 3 element
        if(targetMonster.isPvPEnemy && !isCalculateElement) {
            // A PvP attacker without element scales by its sphere pattern:
            // SelectElementComboDamage with isPlayer false reads enemy's element stats for each
            // character in current_pattern.
            totalDamage = (int) (totalDamage * SelectElementComboDamage(attackStatus, targetMonster.current_pattern, false));
            GameLogUtility.Log_Battle("Monster => None Element Damage Before Defend = "+totalDamage, 4);
        }
        else if(targetMonster.isPvPEnemy && isCalculateElement) {
            // A PvP attacker with element uses its current element, a regular monster its fixed
            // element; a regular monster without element gets no element scaling at all.
            totalDamage = Mathf.CeilToInt(totalDamage * SelectPlayerElementDefence(targetMonster.current_element));
        }
        else if(!targetMonster.isPvPEnemy && isCalculateElement){
            // Calculate Element
            totalDamage = Mathf.CeilToInt(totalDamage * SelectPlayerElementDefence(targetMonster.element));
        }
        GameLogUtility.Log_Battle("Monster => DMG after element = "+totalDamage+" player DEF = "+player.STAT_DEFENCE, 4);

        // Step 4 remove defense
        totalDamage -= player.STAT_DEFENCE;

        if(totalDamage < 1)
            totalDamage = 1;

        GameLogUtility.Log_Battle("Monster => result DMG = "+totalDamage, 4);

        return totalDamage;
    }

    /// <summary>
    /// Copies the main character's base stats into player, finding MainCharacter once and caching
    /// the component. It overwrites only the listed fields, so
    /// GET_PlayerStatusAfterCalculateStatusEffect must follow each call to add buffs back; calling
    /// that one twice without this call in between would add the buffs twice.
    /// </summary>
    void GET_PlayerStatus()
    {
        if(character == null){
            character = (Character_Action)GameObject.Find("MainCharacter").GetComponent("Character_Action");
        }

        player.JOB_LEVEL = character.Stat_Job_level;
        player.STAT_ATTACK = character.Stat_Attack;
        player.STAT_ATTACK_ERROR = character.Stat_Attack_Error;
        player.STAT_CRITICAL_CHANCE = character.Stat_Critical_chance;
        player.STAT_CRITICAL_DAMAGE = character.Stat_Critical_damage;
        player.STAT_DEFENCE = character.Stat_Defence;
        player.STAT_FIRE_DMG = character.Stat_Fire_DMG;
        player.STAT_WATER_DMG = character.Stat_Water_DMG;
        player.STAT_EARTH_DMG = character.Stat_Earth_DMG;
        player.STAT_WIND_DMG = character.Stat_Wind_DMG;
        player.STAT_DARK_DMG = character.Stat_Dark_DMG;
        player.STAT_LIGHT_DMG = character.Stat_Light_DMG;
        player.STAT_FIRE_DEF = character.Stat_Fire_DEF;
        player.STAT_WATER_DEF = character.Stat_Water_DEF;
        player.STAT_EARTH_DEF = character.Stat_Earth_DEF;
        player.STAT_WIND_DEF = character.Stat_Wind_DEF;
        player.STAT_DARK_DEF = character.Stat_Dark_DEF;
        player.STAT_LIGHT_DEF = character.Stat_Light_DEF;
        player.STAT_MP_DROP_RATE = character.Stat_MP_Drop_Rate;
        player.STAT_MP_DROP_AMOUNT = character.Stat_MP_Drop_Amount;
        player.STAT_HP_DROP_RATE = character.Stat_HP_Drop_Rate;
        player.STAT_HP_DROP_AMOUNT = character.Stat_HP_Drop_Amount;
        player.STAT_POISON_RESIS = character.Stat_Poison_Resis;
        player.STAT_STUN_RESIS = character.Stat_Stun_Resis;
        player.STAT_SLEEP_RESIS = character.Stat_Sleep_Resis;
        player.STAT_SILENT_RESIS = character.Stat_Silent_Resis;
        player.STAT_WEAPON_BREAK_RESIS = character.Stat_Weaponbreak_Resis;
        player.STAT_SHIELD_BREAK_RESIS = character.Stat_Shieldbreak_Resis;
    }

    /// <summary>
    /// Adds the current character's counted buffs onto player. Besides the type and duration-type
    /// filters used for monsters, a buff counts only when its _source_ref_type equals the empty
    /// string; any other value, null included, leaves it out. Values are parsed with float.Parse
    /// and rounded, and attack and defence use the flat-then-percent order.
    /// </summary>
    void GET_PlayerStatusAfterCalculateStatusEffect(){
        if(characterManager == null){
            characterManager = (CharacterManager)GameObject.Find("Game_System_Manager/CharacterManager").GetComponent("CharacterManager");
        }

        // Calculate Status Effect
        STATUS_DATA buffDataStat = new STATUS_DATA();
        // The buff list comes from the character manager's current character, not from the scene
        // component the base stats were read from.
        PlayerCharacter currentCharacter = characterManager.GetCurrentPlayerCharacter();
        for(int i=0; i<currentCharacter._buffDataList.Count; i++){
            string buffType = currentCharacter._buffDataList[i]._buffType;
            string durationType = currentCharacter._buffDataList[i]._duration_type;
            string buffSourceRef = currentCharacter._buffDataList[i]._source_ref_type;
            // Checklist for avoid calculate duration type == "duration"
            if(!CheckBuffDataTypeWithCheckList(buffType, 1) && CheckDurationTypeWithCheckList(durationType, 1) && CheckBuffDataSourceRef(buffSourceRef)){
                // Set stat variable
                buffDataStat.STAT_ATTACK += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._atk_min));
                buffDataStat.STAT_ATTACK_PERCENT += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._atk_max));
                buffDataStat.STAT_CRITICAL_CHANCE += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._cri_chance)); 
                buffDataStat.STAT_CRITICAL_DAMAGE += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._cri_dmg));
                buffDataStat.STAT_DEFENCE += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._def));
                buffDataStat.STAT_DEFENCE_PERCENT += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._def_per));
                buffDataStat.STAT_FIRE_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._fire_damage));
                buffDataStat.STAT_WATER_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._water_damage));
                buffDataStat.STAT_EARTH_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._earth_damage));
                buffDataStat.STAT_WIND_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._wind_damage));
                buffDataStat.STAT_DARK_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._dark_damage));
                buffDataStat.STAT_LIGHT_DMG += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._light_damage));
                buffDataStat.STAT_FIRE_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._fire_defence));
                buffDataStat.STAT_WATER_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._water_defence));
                buffDataStat.STAT_EARTH_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._earth_defence));
                buffDataStat.STAT_WIND_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._wind_defence));
                buffDataStat.STAT_DARK_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._dark_defence));
                buffDataStat.STAT_LIGHT_DEF += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._light_defence));
                buffDataStat.STAT_MP_DROP_RATE += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._mp_drop_rate)); 
                buffDataStat.STAT_MP_DROP_AMOUNT += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._mp_drop_amount));
                buffDataStat.STAT_HP_DROP_RATE += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._hp_drop_rate));
                buffDataStat.STAT_HP_DROP_AMOUNT += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._hp_drop_amount));
                buffDataStat.STAT_POISON_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._poison_resis)); 
                buffDataStat.STAT_STUN_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._stun_resis)); 
                buffDataStat.STAT_SLEEP_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._sleep_resis)); 
                buffDataStat.STAT_SILENT_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._silent_resis)); 
                buffDataStat.STAT_WEAPON_BREAK_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._weapon_break_resis)); 
                buffDataStat.STAT_SHIELD_BREAK_RESIS += Mathf.RoundToInt(float.Parse(currentCharacter._buffDataList[i]._status._shield_break_resis)); 
            }
        }

        // Merge Data
        player.STAT_ATTACK +=  buffDataStat.STAT_ATTACK;
        // Same order as for monsters: ATK 150 with +30 flat and +20% gives 180 + 36 = 216.
        player.STAT_ATTACK +=  (int) (buffDataStat.STAT_ATTACK_PERCENT / 100.0f * player.STAT_ATTACK);
        player.STAT_CRITICAL_CHANCE += buffDataStat.STAT_CRITICAL_CHANCE; 
        player.STAT_CRITICAL_DAMAGE += buffDataStat.STAT_CRITICAL_DAMAGE;
        player.STAT_DEFENCE += buffDataStat.STAT_DEFENCE;
        player.STAT_DEFENCE +=  (int) (buffDataStat.STAT_DEFENCE_PERCENT / 100.0f * player.STAT_DEFENCE);
        player.STAT_FIRE_DMG += buffDataStat.STAT_FIRE_DMG;
        player.STAT_WATER_DMG += buffDataStat.STAT_WATER_DMG;
        player.STAT_EARTH_DMG += buffDataStat.STAT_EARTH_DMG;
        player.STAT_WIND_DMG += buffDataStat.STAT_WIND_DMG;
        player.STAT_DARK_DMG += buffDataStat.STAT_DARK_DMG;
        player.STAT_LIGHT_DMG += buffDataStat.STAT_LIGHT_DMG;
        player.STAT_FIRE_DEF += buffDataStat.STAT_FIRE_DEF;
        player.STAT_WATER_DEF += buffDataStat.STAT_WATER_DEF;
        player.STAT_EARTH_DEF += buffDataStat.STAT_EARTH_DEF;
        player.STAT_WIND_DEF += buffDataStat.STAT_WIND_DEF;
        player.STAT_DARK_DEF += buffDataStat.STAT_DARK_DEF;
        player.STAT_LIGHT_DEF += buffDataStat.STAT_LIGHT_DEF;
        player.STAT_MP_DROP_RATE += buffDataStat.STAT_MP_DROP_RATE; 
        player.STAT_MP_DROP_AMOUNT += buffDataStat.STAT_MP_DROP_AMOUNT;
        player.STAT_HP_DROP_RATE += buffDataStat.STAT_HP_DROP_RATE;
        player.STAT_HP_DROP_AMOUNT += buffDataStat.STAT_HP_DROP_AMOUNT;
        player.STAT_POISON_RESIS += buffDataStat.STAT_POISON_RESIS; 
        player.STAT_STUN_RESIS += buffDataStat.STAT_STUN_RESIS; 
        player.STAT_SLEEP_RESIS += buffDataStat.STAT_SLEEP_RESIS; 
        player.STAT_SILENT_RESIS += buffDataStat.STAT_SILENT_RESIS; 
        player.STAT_WEAPON_BREAK_RESIS += buffDataStat.STAT_WEAPON_BREAK_RESIS; 
        player.STAT_SHIELD_BREAK_RESIS += buffDataStat.STAT_SHIELD_BREAK_RESIS; 
    }

    /// <summary>
    /// Damage for one player combo or skill hit on targetMonster. The isCritical argument is always
    /// replaced by a fresh roll on the player's plus the skill's critical chance, and the result is
    /// stored on character.isCritical. Expects enemy to hold targetMonster's stats, which the
    /// callers load with GET_MonsterStatus beforehand.
    /// </summary>
    private int Calculate_ComboAndSkill_Damage(STATUS_DATA attackStatus, bool isCritical, bool isCalculateElement, Monster_Action targetMonster)
    {
        // Critical chance
        if(Random.Range(0,100) < player.STAT_CRITICAL_CHANCE+attackStatus.STAT_CRITICAL_CHANCE)    {
            isCritical = true;
        }else{
            isCritical = false;
        }
        character.isCritical = isCritical;

        GameLogUtility.Log_Battle("Player => Base ATK = "+player.STAT_ATTACK+"  SKILL BASE ATK = "+attackStatus.STAT_ATTACK+ "  SKILL PERCENT ATK = "+attackStatus.STAT_ATTACK_PERCENT, 1);

        // Same base formula as monster skills: ATK 150 with skill +30 and +40% gives ceil(150 + 30
        // + 60) = 240, then the error spread.
        int totalDamage =  Mathf.CeilToInt(player.STAT_ATTACK + attackStatus.STAT_ATTACK + (attackStatus.STAT_ATTACK_PERCENT/100.0f) * player.STAT_ATTACK);
        totalDamage = Random.Range(((int)(totalDamage*(100-player.STAT_ATTACK_ERROR)/100.0f)), ((int)(totalDamage*(100+player.STAT_ATTACK_ERROR)/100.0f)));

        // Critical Case
        if(isCritical){
            // Critical damage adds the skill's critical percent to the player's: 240 at 150 + 20
            // becomes (int)(240 * 1.7) = 408.
            totalDamage = (int) (totalDamage * ((player.STAT_CRITICAL_DAMAGE + attackStatus.STAT_CRITICAL_DAMAGE)/100.0f));
            GameLogUtility.Log_Battle("Player => Critical Damage = "+totalDamage,1);
        }

        // Step 2 extra status
        totalDamage = Calculate_ExtraDamageFromPlayerItem(targetMonster, totalDamage);
        if(targetMonster.isPvPEnemy){
            // Only PvP enemies have equipment here, so only they subtract an item defence
            // percentage.
            totalDamage = Calculate_ExtraDefenceFromMonsterItem(targetMonster, totalDamage);
        }

        // Element
        if(isCalculateElement){

            // The sphere index is the monster's 1-based number minus one; the same index selects
            // winElement below, and the panel's ratio is used as given.
            float elementRatio = generator.CheckElementCombo(targetMonster.element, targetMonster.number - 1);

            // When the player's element wins at this slot, the player's and the skill's bonus for
            // the current element is added to the ratio before it is multiplied with the monster's
            // element defence ratio.
            if(character.winElement[targetMonster.number-1]==1){
                elementRatio += SelectPlayerElementDamage(attackStatus);
                totalDamage = (int) (totalDamage * (elementRatio) * SelectMonsterElementDefence());
            }else {
                totalDamage = (int) (totalDamage * (elementRatio) * SelectMonsterElementDefence());
            }

            GameLogUtility.Log_Battle("Player => Element Damage = "+totalDamage,1);
        } else{
            // Non Elemental
            totalDamage = (int) (totalDamage * SelectElementComboDamage(attackStatus, generator.Get_AttackPatternSphere(), true));
            GameLogUtility.Log_Battle("Player => None Element Damage = "+totalDamage,1);
        }

        GameLogUtility.Log_Battle("Player => DMG after element = "+totalDamage+" Enemy DEF = "+enemy.STAT_DEFENCE, 1);

        // Defence
        totalDamage -= enemy.STAT_DEFENCE; 
        // Floor of 1 after flat defence, as on the monster side.
        if(totalDamage < 1)
            totalDamage = 1;

        GameLogUtility.Log_Battle("Damage After Defend = "+totalDamage,1);

        return (totalDamage);
    }

    /// <summary>
    /// Averages element bonuses over a sphere pattern string. Characters '0' to '5' map to water,
    /// earth, wind, fire, dark and light; each adds the attacker's stat minus 100 plus the skill's
    /// value. The sum is divided by 100 times the pattern length, so any other character adds
    /// nothing but still counts. Example: pattern "03" with water 120, fire 150 and skill 0 gives
    /// (20 + 50) / 200 = 0.35.
    /// </summary>
    private float SelectElementComboDamage(STATUS_DATA attackStatus, string pattern, bool isPlayer){
        float newRatio = 0;
        // Set lenght of pattern = 6 for example total sphere is 6
        for(int i=0; i<pattern.Length; i++){
            STATUS_DATA status;
            char sphereElementId = pattern[i];
            if(isPlayer)
                status = player;
            else
                status = enemy;

            if(sphereElementId == '0'){
                newRatio += (status.STAT_WATER_DMG - 100 + attackStatus.STAT_WATER_DMG);
            }
            else if(sphereElementId == '1'){
                // Earth
                newRatio += (status.STAT_EARTH_DMG - 100 + attackStatus.STAT_EARTH_DMG);
            }
            else if(sphereElementId == '2'){
                // Wind
                newRatio += (status.STAT_WIND_DMG - 100 + attackStatus.STAT_WIND_DMG);
            }
            else if(sphereElementId == '3'){
                newRatio += (status.STAT_FIRE_DMG - 100 + attackStatus.STAT_FIRE_DMG);
            }
            else if(sphereElementId == '4'){
                // Dark
                newRatio += (status.STAT_DARK_DMG - 100 + attackStatus.STAT_DARK_DMG);
            }
            else if(sphereElementId == '5'){
                // Light
                newRatio += (status.STAT_LIGHT_DMG - 100 + attackStatus.STAT_LIGHT_DMG);
            }
        }
        // An empty pattern yields exactly 1, leaving damage unchanged instead of dividing by zero.
        if(pattern.Length > 0){
            newRatio = newRatio / (pattern.Length * 100);
        }else{
            newRatio = 1;
        }

        GameLogUtility.Log_Battle("Skill with none Element PERCENT = "+newRatio,0);
        
        return newRatio;
    }

    /// <summary>
    /// Bonus added to the element ratio when the player's element wins. It starts at -200 and adds
    /// player's and the skill's stat for the character's current element, compared
    /// case-insensitively, and returns the sum as a fraction. Example: fire 180 plus skill 40 gives
    /// 20, returned as 0.2. An element outside the six leaves -200, returned as -2.
    /// </summary>
    private float SelectPlayerElementDamage(STATUS_DATA attackStatus)
    {
        int totalDamage = -200;
        if(character.current_element.ToUpper() == "FIRE"){
            totalDamage += player.STAT_FIRE_DMG + attackStatus.STAT_FIRE_DMG;
        }
        else if(character.current_element.ToUpper() == "WATER"){
            totalDamage += player.STAT_WATER_DMG + attackStatus.STAT_WATER_DMG;
        }
        else if(character.current_element.ToUpper() == "EARTH"){
            totalDamage += player.STAT_EARTH_DMG + attackStatus.STAT_EARTH_DMG;
        }
        else if(character.current_element.ToUpper() == "WIND"){
            totalDamage += player.STAT_WIND_DMG + attackStatus.STAT_WIND_DMG;
        }
        else if(character.current_element.ToUpper() == "DARK"){
            totalDamage += player.STAT_DARK_DMG + attackStatus.STAT_DARK_DMG;
        }
        else if(character.current_element.ToUpper() == "LIGHT"){
            totalDamage += player.STAT_LIGHT_DMG + attackStatus.STAT_LIGHT_DMG;
        }

        GameLogUtility.Log_Battle("Player => Element DMG% = "+ totalDamage,3);
        float eleRatio = (totalDamage)/100.0f;
        return eleRatio;
    }

    /// <summary>
    /// Ratio applied to damage the player receives: 100 minus the player's defence for the
    /// attacking element, as a fraction, compared in lower case. Defence 30 gives 0.7; defence
    /// above 100 gives a negative ratio, which the callers' floor of 1 after flat defence turns
    /// into 1; an unknown element gives 1.
    /// </summary>
    private float SelectPlayerElementDefence(string targetMonsterElement)
    {
        int totalDamage = 100;
        if(targetMonsterElement.ToLower() == "fire")
            totalDamage -= player.STAT_FIRE_DEF;
        else if(targetMonsterElement.ToLower() == "water")
            totalDamage -= player.STAT_WATER_DEF;
        else if(targetMonsterElement.ToLower() == "earth")
            totalDamage -= player.STAT_EARTH_DEF;
        else if(targetMonsterElement.ToLower() == "wind")
            totalDamage -= player.STAT_WIND_DEF;
        else if(targetMonsterElement.ToLower() == "dark")
            totalDamage -= player.STAT_DARK_DEF;
        else if(targetMonsterElement.ToLower() == "light")
            totalDamage -= player.STAT_LIGHT_DEF;
        else
            totalDamage = 100;

        GameLogUtility.Log_Battle("Player => Element DEF% = "+totalDamage,3);
        float eleRatio = (totalDamage)/100.0f;
        return eleRatio;
    }

    private float SelectMonsterElementDamage(STATUS_DATA attackStatus, string targetMonsterElement)
    {
        int totalDamage = -100;
        if(targetMonsterElement.ToUpper() == "FIRE")
            totalDamage = enemy.STAT_FIRE_DMG + attackStatus.STAT_FIRE_DMG;
        else if(targetMonsterElement.ToUpper() == "WATER")
            totalDamage = enemy.STAT_WATER_DMG + attackStatus.STAT_WATER_DMG;
        else if(targetMonsterElement.ToUpper() == "EARTH")
            totalDamage = enemy.STAT_EARTH_DMG + attackStatus.STAT_EARTH_DMG;
        else if(targetMonsterElement.ToUpper() == "WIND")
            totalDamage = enemy.STAT_WIND_DMG + attackStatus.STAT_WIND_DMG;
        else if(targetMonsterElement.ToUpper() == "DARK")
            totalDamage = enemy.STAT_DARK_DMG + attackStatus.STAT_DARK_DMG;
        else if(targetMonsterElement.ToUpper() == "LIGHT")
            totalDamage = enemy.STAT_LIGHT_DMG + attackStatus.STAT_LIGHT_DMG;
        
        GameLogUtility.Log_Battle("Monster => Element DMG% = "+totalDamage,6);
        float eleRatio = (totalDamage)/100.0f;
        return eleRatio;
    }

    /// <summary>
    /// Mirror of SelectPlayerElementDefence for the monster being hit: the element tested is the
    /// main character's current element and the defence comes from enemy, so enemy must hold the
    /// target's stats.
    /// </summary>
    private float SelectMonsterElementDefence()
    {
        int totalDamage = 100;
        if(character.current_element.ToLower() == "fire")
            totalDamage -= enemy.STAT_FIRE_DEF;
        else if(character.current_element.ToLower() == "water")
            totalDamage -= enemy.STAT_WATER_DEF;
        else if(character.current_element.ToLower() == "earth")
            totalDamage -= enemy.STAT_EARTH_DEF;
        else if(character.current_element.ToLower() == "wind")
            totalDamage -= enemy.STAT_WIND_DEF;
        else if(character.current_element.ToLower() == "dark")
            totalDamage -= enemy.STAT_DARK_DEF;
        else if(character.current_element.ToLower() == "light")
            totalDamage -= enemy.STAT_LIGHT_DEF;
        else
            totalDamage = 100;

        GameLogUtility.Log_Battle("Monster => Element DEF% = "+totalDamage,6);
        float eleRatio = (totalDamage)/100.0f;
        return eleRatio;
    }

    private bool CheckAttackIsWinElement(string attackElement, string targetElement)
    {
        bool isWinElement = false;
        // fire > earth > wind > water
        // light <-> dark
        if(attackElement == "fire" && targetElement == "earth")
        {
            isWinElement = true;
        }
        else if(attackElement == "earth" && targetElement == "wind")
        {
            isWinElement = true;
        }
        else if(attackElement == "wind" && targetElement == "water")
        {
            isWinElement = true;
        }
        else if(attackElement == "water" && targetElement == "fire")
        {
            isWinElement = true;
        }
        else if(attackElement == "light" && targetElement == "dark")
        {
            isWinElement = true;
        }
        else if(attackElement == "dark" && targetElement == "light")
        {
            isWinElement = true;
        }
        return isWinElement;
    }

    /// <summary>
    /// Builds the stat block a skill contributes. The skill is looked up by id in the skill
    /// manager's full list, so attackID has to exist there. Its effects, plus matching talents for
    /// characters, are gathered and reduced to self-targeted once-duration stat effects; if none
    /// remain, only ACTION_TYPE is set and every number stays zero. Otherwise the effects are
    /// summed by CalculateStatusDataFromStatusEffectList.
    /// </summary>
    public STATUS_DATA Calculate_ComboAndSkill_Status(string attackID, bool isCharacter, PlayerCharacter currentCharacter){
        if(skillManager == null){
            skillManager = (SkillManager)GameObject.Find("Game_System_Manager/SkillManager").GetComponent("SkillManager");
        }

        STATUS_DATA currentStatus = new STATUS_DATA();
        List<StatusEffect> allStatusEffectList = new List<StatusEffect>();
        Skill useSkill = skillManager._list.Find(x => x._id.Equals(attackID));
        // currentCharacter must be non-null when isCharacter is true or when a group-3305 skill is
        // resolved without the extra condition, since both paths read its talents.
        allStatusEffectList = GET_StatusEffectList_All(allStatusEffectList, useSkill, isCharacter, currentCharacter);
        allStatusEffectList = GET_StatusEffectList_Status(allStatusEffectList);
        // GET_StatusEffectList_Status returns an empty list whenever a duration effect is present,
        // so such skills also end up in this branch.
        if(allStatusEffectList.Count == 0){
            currentStatus.ACTION_TYPE = useSkill._code_type;
            return currentStatus;
        }
        return CalculateStatusDataFromStatusEffectList(currentStatus, allStatusEffectList, useSkill);
    }

    STATUS_DATA ConvertBuffDataToStatusData(BuffData currentBuffData){
        STATUS_DATA newStatusData = new STATUS_DATA{
            // Calculate Status Effect
            STAT_HITPOINT = int.Parse(currentBuffData._status._hp),
            STAT_HITPOINT_PERCENT = int.Parse(currentBuffData._status._hp_per),
            STAT_MANAPOINT = int.Parse(currentBuffData._status._mp),
            STAT_ATTACK = int.Parse(currentBuffData._status._atk_min),
            STAT_ATTACK_PERCENT = int.Parse(currentBuffData._status._atk_max),
            STAT_CRITICAL_CHANCE = int.Parse(currentBuffData._status._cri_chance),
            STAT_CRITICAL_DAMAGE = int.Parse(currentBuffData._status._cri_dmg),
            STAT_EXTRA_DAMAGE = int.Parse(currentBuffData._status._extra_dmg),
            STAT_DEFENCE = int.Parse(currentBuffData._status._def),
            STAT_DEFENCE_PERCENT = int.Parse(currentBuffData._status._def_per),
            STAT_HIT = int.Parse(currentBuffData._status._hit),
            STAT_TRIPLE_HIT_RATE = 0,
            STAT_QUAD_HIT_RATE = 0,
            STAT_FIRE_DMG = int.Parse(currentBuffData._status._fire_damage),
            STAT_WATER_DMG = int.Parse(currentBuffData._status._water_damage),
            STAT_EARTH_DMG = int.Parse(currentBuffData._status._earth_damage),
            STAT_WIND_DMG = int.Parse(currentBuffData._status._wind_damage),
            STAT_DARK_DMG = int.Parse(currentBuffData._status._dark_damage),
            STAT_LIGHT_DMG = int.Parse(currentBuffData._status._light_damage),
            STAT_FIRE_DEF = int.Parse(currentBuffData._status._fire_defence),
            STAT_WATER_DEF = int.Parse(currentBuffData._status._water_defence),
            STAT_EARTH_DEF = int.Parse(currentBuffData._status._earth_defence),
            STAT_WIND_DEF = int.Parse(currentBuffData._status._wind_defence),
            STAT_DARK_DEF = int.Parse(currentBuffData._status._dark_defence),
            STAT_LIGHT_DEF = int.Parse(currentBuffData._status._light_defence),
            STAT_MP_DROP_RATE = int.Parse(currentBuffData._status._mp_drop_rate), 
            STAT_MP_DROP_AMOUNT = int.Parse(currentBuffData._status._mp_drop_amount),
            STAT_HP_DROP_RATE = int.Parse(currentBuffData._status._hp_drop_rate),
            STAT_HP_DROP_AMOUNT = int.Parse(currentBuffData._status._hp_drop_amount),
            STAT_POISON_RESIS = int.Parse(currentBuffData._status._poison_resis), 
            STAT_STUN_RESIS = int.Parse(currentBuffData._status._stun_resis), 
            STAT_SLEEP_RESIS = int.Parse(currentBuffData._status._sleep_resis), 
            STAT_SILENT_RESIS = int.Parse(currentBuffData._status._silent_resis), 
            STAT_WEAPON_BREAK_RESIS = int.Parse(currentBuffData._status._weapon_break_resis), 
            STAT_SHIELD_BREAK_RESIS = int.Parse(currentBuffData._status._shield_break_resis), 
            ACTION_TYPE = currentBuffData._buffType
        };

        return newStatusData;
    }

    /// <summary>
    /// Attaches a BuffData to the current character and updates its UI. The object is renamed and
    /// parented under the character's status-effect list. Icon, particle and the bad-condition
    /// counter are touched only for the first such buff with that icon, while the buff text is
    /// refreshed every time. Ends with character.CheckSkill so that check sees the new buff.
    /// </summary>
    void ADD_BuffDataToPlayer(BuffData newBuffData){
        PlayerCharacter currentCharacter = characterManager.GetCurrentPlayerCharacter();

        string oldBuffIconName = newBuffData._buffIconName;
        currentCharacter._buffDataList.Add(newBuffData);
        newBuffData.gameObject.name = "Buff-"+newBuffData._name;
        newBuffData.transform.parent = character.statusEffectList.transform;
        // The count includes the buff just added unless its duration type is "always", so a second
        // non-always buff sharing the icon gives 2 and skips icon and particle setup.
        if(currentCharacter._buffDataList.FindAll(x => x._buffIconName.Equals(newBuffData._buffIconName) && !x._duration_type.Equals(("always"))).Count <= 1){
            // Poison, sleep and stun raise the bad-condition count once per icon.
            if(CheckBuffDataTypeWithCheckList(newBuffData._buffType, 3)){
                character.buff_controller.countBadCondition++;
            }
            character.buff_controller.SetBuffParticle(oldBuffIconName, newBuffData.gameObject, character.statusEffectObject);
            character.buff_controller.SetBuffIcon(oldBuffIconName);
        }
        character.buff_controller.SetBuffText(oldBuffIconName);

        // Extra setting
        if(character.isExtraParticle){
            if(currentCharacter._buffDataList.FindAll(x => x._buffIconName.Equals(newBuffData._buffIconName) && x._buffSource.Equals(newBuffData._buffSource)).Count == 1){
                Create_Particle(character.isExtraParticle, character.extraParticle, newBuffData.gameObject);
            }else if(character.extraParticle.gameObject.name.ToLower().Contains("amplifydamage")){
                // Self Inoutdisable case
                Create_Particle(character.isExtraParticle, character.extraParticle, newBuffData.gameObject);
            }else{
                // Extra not valid on UI
            }
            character.extraParticle = null;
            character.isExtraParticle = false;
        }

        character.CheckSkill();
    }

    /// <summary>
    /// Applies a buff to the current character by id. A new id is simply added. A repeated id with
    /// type "stack" is added while fewer than _max_stack live stacks exist; at the limit the new
    /// one is added and the old one removed. Any other type replaces the old one and takes over its
    /// remaining active time. Expects characterManager and character to be set.
    /// </summary>
    void SET_PlayerStatusEffect(BuffData newStatusEffect, string type)
    {
        // The index is taken before the add; adding appends, so it still points at the old entry
        // afterwards. It is also used on buff_controller._buffDataList, so that list must hold the
        // buffs in the same order.
        int oldBuffDataIndex = characterManager._playerList[characterManager.characterIndex]._buffDataList.FindIndex(x => x._id.Equals(newStatusEffect._id));

        // A counter-type buff copies its life time into currentComboDuration before the add or
        // replace logic runs.
        if(CheckBuffDataTypeWithCheckList(newStatusEffect._buffType, 4)){
            character.currentComboDuration = newStatusEffect._life_time;
        }

        if(oldBuffDataIndex == -1){
            ADD_BuffDataToPlayer(newStatusEffect);
        }else{
            if(type.ToLower() == "stack"){
                // Stacks counted are same-type buffs that are not permanent and have a non-zero
                // life time. With _max_stack 3 and two such buffs the new one is just added; with
                // three, the first entry with the same id is retired as well.
                int countSameBuffType = characterManager._playerList[characterManager.characterIndex]._buffDataList.FindAll(x => x._buffType.Equals(newStatusEffect._buffType) && !x._permanent && x._life_time != 0).Count;
                if(countSameBuffType < newStatusEffect._max_stack){
                    ADD_BuffDataToPlayer(newStatusEffect);
                }else{
                    ADD_BuffDataToPlayer(newStatusEffect);
                    character.buff_controller._buffDataList[oldBuffDataIndex]._times_remain -= 1;
                    character.buff_controller.RemoveBuffData(oldBuffDataIndex);
                }
            }else{
                // Add new one and remove existed one
                ADD_BuffDataToPlayer(newStatusEffect);
                // Check that old one has active time. If have give to it. 
                if(character.buff_controller._buffDataList[oldBuffDataIndex]._current_active_time > 0){
                    newStatusEffect._current_active_time = character.buff_controller._buffDataList[oldBuffDataIndex]._current_active_time;
                }
                character.buff_controller._buffDataList[oldBuffDataIndex]._times_remain -= 1;
                character.buff_controller.RemoveBuffData(oldBuffDataIndex);
            }
        }
    }

    /// <summary>
    /// Monster counterpart of ADD_BuffDataToPlayer, parenting under the monster's status-effect
    /// list and using the enemy icon call. The bad-condition counter and extra particle are handled
    /// only for PvP enemies and only when this is the sole non-permanent buff of its type; a later
    /// buff of that type just drops a pending PvP extra particle. No skill check runs afterwards.
    /// </summary>
    void ADD_BuffDataToMonster(Monster_Action monster, BuffData newBuffData){
        string oldBuffIconName = newBuffData._buffIconName;
        monster._buffDataList.Add(newBuffData);
        newBuffData.gameObject.name = "Buff-"+newBuffData._name;
        newBuffData.transform.parent = monster.statusEffectList.transform;
        if(monster._buffDataList.FindAll(x => x._buffIconName.Equals(newBuffData._buffIconName) && !x._duration_type.Equals(("always"))).Count <= 1){
            monster.buff_controller.SetBuffParticle(oldBuffIconName, newBuffData.gameObject, monster.statusEffectList);
            monster.buff_controller.SetBuffIcon_Enemy(oldBuffIconName);
        }
        monster.buff_controller.SetBuffText(oldBuffIconName);

        // Extra particle
        if(monster._buffDataList.FindAll(x => x._buffType.Equals(newBuffData._buffType) && !x._permanent)
            .Count == 1){
            if(monster.isPvPEnemy){
                if(CheckBuffDataTypeWithCheckList(newBuffData._buffType, 3)){
                    monster.buff_controller.countBadCondition++;
                }
                Create_Particle(monster.isExtraParticle, monster.extraParticle, newBuffData.gameObject);
                monster.extraParticle = null;
                monster.isExtraParticle = false;
            }else{
                // Extra not valid on UI
            }
        }else{
            if(monster.isPvPEnemy && monster.isExtraParticle && monster.extraParticle != null){
                monster.extraParticle = null;
                monster.isExtraParticle = false;
            }
        }
    }

    /// <summary>
    /// Same add, stack and replace rules as SET_PlayerStatusEffect, applied to the given monster.
    /// The carried-over active time is read from monster._buffDataList while removal goes through
    /// buff_controller at the same index, so the two lists must line up.
    /// </summary>
    void SET_MonsterStatusEffect(BuffData newStatusEffect, Monster_Action monster, string type)
    {
        int oldBuffDataIndex = monster._buffDataList.FindIndex(x => x._id.Equals(newStatusEffect._id));

        if(CheckBuffDataTypeWithCheckList(newStatusEffect._buffType, 4)){
            monster.currentComboDuration = newStatusEffect._life_time;
        }

        if(oldBuffDataIndex == -1){
            ADD_BuffDataToMonster(monster, newStatusEffect);
        }else{
            if(type.ToLower() == "stack"){
                int countSameBuffType = monster._buffDataList.FindAll(x => x._buffType.Equals(newStatusEffect._buffType) && !x._permanent && x._life_time != 0).Count;
                if(countSameBuffType < newStatusEffect._max_stack){
                    ADD_BuffDataToMonster(monster, newStatusEffect);
                }else{
                    ADD_BuffDataToMonster(monster, newStatusEffect);
                    monster.buff_controller._buffDataList[oldBuffDataIndex]._times_remain -= 1;
                    monster.buff_controller.RemoveBuffData(oldBuffDataIndex);
                }
            }else{
                // Add new one and remove existed one
                ADD_BuffDataToMonster(monster, newStatusEffect);
                // Check that old one has active time. If have give to it. 
                if(monster._buffDataList[oldBuffDataIndex]._current_active_time > 0){
                    newStatusEffect._current_active_time = monster._buffDataList[oldBuffDataIndex]._current_active_time;
                }
                monster.buff_controller._buffDataList[oldBuffDataIndex]._times_remain -= 1;
                monster.buff_controller.RemoveBuffData(oldBuffDataIndex);
            }
        }
    }

    /// <summary>
    /// Raises damage by the player's equipped-item percentages. Only "always" item effects of type
    /// monster_dmg, boss_dmg or player_dmg that target "self" are summed, and an item listed twice
    /// counts twice. The total for the target's kind is applied; any other monster type leaves
    /// damage unchanged. Example: 200 against a "monster" with monster_dmg 15 gives 230. Needs
    /// characterManager to be set.
    /// </summary>
    private int Calculate_ExtraDamageFromPlayerItem(Monster_Action monster, int currentDmg){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_ExtraStatusEffectList_Item(item_statusEffectList, characterManager._playerList[characterManager.characterIndex]._equipmentItemList, 7);
        float extraDamageFromMonster = 0;
        float extraDamageFromBoss = 0;
        float extraDamageFromPlayer = 0;
        for(int i=0; i<item_statusEffectList.Count; i++){
            if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "monster_dmg"){
                extraDamageFromMonster += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "boss_dmg"){
                extraDamageFromBoss += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "player_dmg"){
                extraDamageFromPlayer += float.Parse(item_statusEffectList[i]._atr_value);
            }else{
                // None
            }
        }
        float totalDmgAfter = currentDmg;
        GameLogUtility.Log_Battle("Player => DMG Monster = "+extraDamageFromMonster+" DMG Boss = "+extraDamageFromBoss
            +" DMG Player = "+extraDamageFromPlayer+" DMG before add extra dmg = "+currentDmg, 1);
        // PvP is tested first, so a PvP enemy never uses the monster or boss totals; the three
        // boss types share boss_dmg.
        if(monster.isPvPEnemy){
            totalDmgAfter += (currentDmg * (extraDamageFromPlayer/100.0f));
        }else if(monster.monster_property._type == "monster"){
            totalDmgAfter += (currentDmg * (extraDamageFromMonster/100.0f));
        }else if(monster.monster_property._type == "stage_boss" || monster.monster_property._type == "special_boss" || monster.monster_property._type == "story_boss"){
            totalDmgAfter += (currentDmg * (extraDamageFromBoss/100.0f));
        }
        GameLogUtility.Log_Battle("Player => DMG after add extra dmg = "+totalDmgAfter, 1);
        // Mathf.RoundToInt rounds halves to the even integer, so 230.5 would give 230.
        return Mathf.RoundToInt(totalDmgAfter);
    }

    /// <summary>
    /// Lowers incoming damage by the player's item defence percentages, picking monster_def,
    /// boss_def or player_def by the attacker's kind in the same order. Example: 300 from a stage
    /// boss with boss_def 10 gives 270. A total above 100 makes the result negative, which the
    /// callers' floor of 1 then lifts.
    /// </summary>
    private int Calculate_ExtraDefenceFromPlayerItem(Monster_Action monster, int currentDmg){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_ExtraStatusEffectList_Item(item_statusEffectList, characterManager._playerList[characterManager.characterIndex]._equipmentItemList, 8);
        float extraDefenceFromMonster = 0;
        float extraDefenceFromBoss = 0;
        float extraDefenceFromPlayer = 0;
        for(int i=0; i<item_statusEffectList.Count; i++){
            if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "monster_def"){
                extraDefenceFromMonster += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "boss_def"){
                extraDefenceFromBoss += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "player_def"){
                extraDefenceFromPlayer += float.Parse(item_statusEffectList[i]._atr_value);
            }else{
                // None
            }
        }
        float totalDmgAfter = currentDmg;
        GameLogUtility.Log_Battle("Plyer => DEF Monster = "+extraDefenceFromMonster+" DEF Boss = "+extraDefenceFromBoss
            +" DEF Player = "+extraDefenceFromPlayer+" DMG before extra def = "+currentDmg, 4);
        if(monster.isPvPEnemy){
            totalDmgAfter -= (currentDmg * (extraDefenceFromPlayer/100.0f));
        }else if(monster.monster_property._type == "monster"){
            totalDmgAfter -= (currentDmg * (extraDefenceFromMonster/100.0f));
        }else if(monster.monster_property._type == "stage_boss" || monster.monster_property._type == "special_boss" || monster.monster_property._type == "story_boss"){
            totalDmgAfter -= (currentDmg * (extraDefenceFromBoss/100.0f));
        }
        GameLogUtility.Log_Battle("Player => DMG after add extra def = "+totalDmgAfter, 4);
        return Mathf.RoundToInt(totalDmgAfter);
    }

    /// <summary>
    /// Rolls the player's equipped-item on-hit effects against a monster. Only "always" effects
    /// aimed at the enemy are taken and turned into BuffData pairs, and each one rolls its chance
    /// and then the monster's resistance. On success the linked target buff is applied to the
    /// monster with type "normal"; otherwise the linked buff is destroyed. The carrier BuffData is
    /// destroyed in every enemy-targeted outcome.
    /// </summary>
    private void Calculate_StatusEffectFromPlayerItem(Monster_Action monster){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_StatusEffectList_Item(item_statusEffectList, characterManager._playerList[characterManager.characterIndex]._equipmentItemList);

        List<BuffData> statusEffectList = new List<BuffData>();
        List<BuffData> buffDataList_target = new List<BuffData>();
        
        // statusEffectList receives one BuffData per effect; buffDataList_target receives the
        // BuffData for each effect's linked target effect, found again below by
        // _target_status_effect_id.
        EDIT_StatusEffectList_BuffData(item_statusEffectList, ref statusEffectList, ref buffDataList_target);

        // Check Chance and duration
        int indexOfstatusEffectList = 0;
        while (indexOfstatusEffectList < statusEffectList.Count)
        {
            GameLogUtility.Log_Battle("Buff Name = "+statusEffectList[indexOfstatusEffectList]._name, 2);
            if(statusEffectList[indexOfstatusEffectList]._target == "enemy"){
                // Chance check: a roll of 0 to 99 must be below _chance, so 25 succeeds on 25 of
                // the values.
                int playerRandomChance = Random.Range(0, 100);
                GameLogUtility.Log_Battle("Player => Random Chance = "+playerRandomChance+" < Player StatusEffect Chance = "+
                    statusEffectList[indexOfstatusEffectList]._chance,2);
                if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                    int monsterRandomChanceResistance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Player => Random Chance = "+monsterRandomChanceResistance+" >= Monster Resist Chance = "+
                        CalculateMonsterResistance(monster, statusEffectList[indexOfstatusEffectList]) ,2);
                    // Resistance check: the second roll must reach the resistance, so 30 lets 70
                    // of 100 rolls through, and the 999 returned by CalculateElementResist blocks
                    // every roll.
                    if(monsterRandomChanceResistance >= CalculateMonsterResistance(monster, statusEffectList[indexOfstatusEffectList])){
                        // Success
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            SET_MonsterStatusEffect(buffDataList_target[indexOf_buffDataList_target], monster, "normal");
                            // Removing the used target buff keeps a later effect linked to the
                            // same id from reusing it.
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        // Object.Destroy is carried out after the current frame's update, so the
                        // name can still be read for the log line below.
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",2);
                    }else{
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                    }
                }else{
                    int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                    if(indexOf_buffDataList_target != -1){
                        Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                        buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                    }
                    Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                    // Fail
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                }
            }else{
                // Effects not aimed at the enemy go to the player: only their chance is rolled and
                // no resistance applies.
                int playerRandomChance = Random.Range(0, 100);
                GameLogUtility.Log_Battle("Player => Random Chance = "+playerRandomChance+" < Player StatusEffect Chance = "+
                    statusEffectList[indexOfstatusEffectList]._chance,2);
                if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                    SET_PlayerStatusEffect(statusEffectList[indexOfstatusEffectList], "normal");
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",2);
                }else{
                    Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                    // Fail
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                }
            }
            indexOfstatusEffectList++;
        }
    }

    /// <summary>
    /// Applies a player skill's status effects to a monster and to the player, with the same chance
    /// and resistance rolls as the item pass. The skill comes from the current character's learned
    /// list; its effects include matching talents and are filtered by
    /// GET_StatusEffectList_BuffData. type is the action word from the code type and reaches the
    /// SET_ methods, where "stack" enables stacking.
    /// </summary>
    private void Calculate_StatusEffectFromPlayerAction(string attackID, Monster_Action monster, string type){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        Skill useSkill = characterManager._playerList[characterManager.characterIndex]._learnSkillList.Find(x => x._id.Equals(attackID));

        List<StatusEffect> allStatusEffectList = new List<StatusEffect>();
        allStatusEffectList = GET_StatusEffectList_All(allStatusEffectList, useSkill, true, characterManager.GetCurrentPlayerCharacter());
        allStatusEffectList = GET_StatusEffectList_BuffData(allStatusEffectList);

        List<BuffData> statusEffectList = new List<BuffData>();
        List<BuffData> buffDataList_target = new List<BuffData>();
        
        float durationTime = EDIT_StatusEffectList_BuffData(allStatusEffectList, ref statusEffectList, ref buffDataList_target);

        // For group 3405 the value returned by EDIT_StatusEffectList_BuffData, the parsed duration
        // of the last effect it built, is copied to currentComboDuration.
        if(useSkill != null && useSkill._group_id == "3405"){
            // Call For get max duration time
            character.currentComboDuration = durationTime;
        }

        // Check Chance and duration
        int indexOfstatusEffectList = 0;
        GameLogUtility.Log_Battle("Player => Skill Name = "+ useSkill._name, 2);
        while (indexOfstatusEffectList < statusEffectList.Count)
        {
            // Tags each buff with the skill id; ADD_BuffDataToPlayer compares _buffSource when
            // deciding whether a pending extra particle is attached.
            statusEffectList[indexOfstatusEffectList]._buffSource = "Skill_"+useSkill._id;
            GameLogUtility.Log_Battle("Player => Buff Name = "+statusEffectList[indexOfstatusEffectList]._name, 2);
            if(statusEffectList[indexOfstatusEffectList]._target == "enemy"){
                int playerRandomChance = Random.Range(0, 100);
                GameLogUtility.Log_Battle("Player => Random Chance = "+playerRandomChance+" < Player StatusEffect Chance = "+
                    statusEffectList[indexOfstatusEffectList]._chance,2);
                if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                    int monsterRandomChanceResistance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Player => Random Chance = "+monsterRandomChanceResistance+" >= Monster Resist Chance = "+
                        CalculateMonsterResistance(monster, statusEffectList[indexOfstatusEffectList]) ,2);
                    if(monsterRandomChanceResistance >= CalculateMonsterResistance(monster, statusEffectList[indexOfstatusEffectList])){
                        // Success
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            SET_MonsterStatusEffect(buffDataList_target[indexOf_buffDataList_target], monster, type);
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",2);
                    }else{
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                    }
                }else{
                    int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                    if(indexOf_buffDataList_target != -1){
                        Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                        buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                    }
                    Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                    // Fail
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                }
            }else{
                int playerRandomChance = Random.Range(0, 100);
                GameLogUtility.Log_Battle("Player => Random Chance = "+playerRandomChance+" < Player StatusEffect Chance = "+
                    statusEffectList[indexOfstatusEffectList]._chance,2);
                if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                    SET_PlayerStatusEffect(statusEffectList[indexOfstatusEffectList], type);
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",2);
                }else{
                    Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                    // Fail
                    GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail",2);
                }
            }
            indexOfstatusEffectList++;
        }
    }

    /// <summary>
    /// Rolls a PvP enemy's equipped-item effects, taking the items from the character manager's PvP
    /// record for this monster. Each effect id takes hold at most once per monster: ids already in
    /// alreadyAddStatusEffect are discarded, and successful ones are added there. Enemy-targeted
    /// effects roll chance and then the player's resistance and land on the player; the rest roll
    /// chance and land on the monster.
    /// </summary>
    private void Calculate_StatusEffectFromMonsterItem(Monster_Action monster){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_StatusEffectList_Item(item_statusEffectList, characterManager.GetPvPEnemyCharacter(monster.Monster_ID)._equipmentItemList);

        List<BuffData> statusEffectList = new List<BuffData>();
        List<BuffData> buffDataList_target = new List<BuffData>();
        
        EDIT_StatusEffectList_BuffData(item_statusEffectList, ref statusEffectList, ref buffDataList_target);

        // Check Chance and duration
        int indexOfstatusEffectList = 0;
        while (indexOfstatusEffectList < statusEffectList.Count)
        {
            // A repeated effect is discarded by destroying its carrier and any linked target buff,
            // without any roll.
            if(monster.alreadyAddStatusEffect.Contains(statusEffectList[indexOfstatusEffectList]._id)){
                GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" this statusEffect not count because already add from previous action",5);
                int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                if(indexOf_buffDataList_target != -1){
                    Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                }
                Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
            }else{
                GameLogUtility.Log_Battle("Monster Item => Buff Name = "+statusEffectList[indexOfstatusEffectList]._name, 5);
                if(statusEffectList[indexOfstatusEffectList]._target == "enemy"){
                    int playerRandomChance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Monster Item => Random Chance = "+playerRandomChance+" < Monster StatusEffect Chance = "+
                        statusEffectList[indexOfstatusEffectList]._chance,5);
                    if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                        int monsterRandomChanceResistance = Random.Range(0, 100);
                        GameLogUtility.Log_Battle("Monster Item => Random Chance = "+monsterRandomChanceResistance+" >= Player Resist Chance = "+
                            CalculatePlayerResistance(statusEffectList[indexOfstatusEffectList]) ,5);
                        if(monsterRandomChanceResistance >= CalculatePlayerResistance(statusEffectList[indexOfstatusEffectList])){
                            // Success
                            int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                            if(indexOf_buffDataList_target != -1){
                                // The id is recorded only when a linked target buff was found; a
                                // success without one applies nothing and is not recorded.
                                monster.alreadyAddStatusEffect.Add(statusEffectList[indexOfstatusEffectList]._id);
                                SET_PlayerStatusEffect(buffDataList_target[indexOf_buffDataList_target], "normal");
                                buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                            }
                            Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                            GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",5);
                        }else{
                            int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                            if(indexOf_buffDataList_target != -1){
                                Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                                buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                            }
                            Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                            // Fail
                            GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by player can resist",5);
                        }
                    }else{
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by effect miss",5);
                    }
                }else{
                    int monsterRandomChance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Monster Item => Random Chance = "+monsterRandomChance+" < Monster StatusEffect Chance = "+
                        statusEffectList[indexOfstatusEffectList]._chance,5);
                    if(monsterRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                        monster.alreadyAddStatusEffect.Add(statusEffectList[indexOfstatusEffectList]._id);
                        SET_MonsterStatusEffect(statusEffectList[indexOfstatusEffectList], monster, "normal");
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",5);
                    }else{
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by effect miss",5);
                    }
                }
            }

            indexOfstatusEffectList++;
        }
    }

    /// <summary>
    /// Public entry for a monster skill's status effects, used by Calculate_Monster_Damage and the
    /// crop coroutine. PvP enemies take the skill from their learned list; other monsters use the
    /// skill manager's full list. Otherwise it follows the monster item pass: repeated ids per
    /// monster are skipped, enemy-targeted effects roll against the player's resistance and land on
    /// the player, the rest land on the casting monster, and type reaches the SET_ methods.
    /// </summary>
    public void Calculate_StatusEffectFromMonsterAction(string attackID, Monster_Action monster, string type){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        Skill useSkill;
        if(monster.isPvPEnemy){
            useSkill = monster.pvpEnemyData._learnSkillList.Find(x => x._id.Equals(attackID));
        }else{
            useSkill = skillManager._list.Find(x => x._id.Equals(attackID));
        }

        GameLogUtility.Log_Battle("Monster => "+monster.name+" Use Skill = "+useSkill._name, 5);

        List<StatusEffect> allStatusEffectList = new List<StatusEffect>();
        // monster.isPvPEnemy doubles as isCharacter, so talents from pvpEnemyData are merged only
        // for PvP enemies.
        allStatusEffectList = GET_StatusEffectList_All(allStatusEffectList, useSkill, monster.isPvPEnemy, monster.pvpEnemyData);
        allStatusEffectList = GET_StatusEffectList_BuffData(allStatusEffectList);

        List<BuffData> statusEffectList = new List<BuffData>();
        List<BuffData> buffDataList_target = new List<BuffData>();
        
        float durationTime = EDIT_StatusEffectList_BuffData(allStatusEffectList, ref statusEffectList, ref buffDataList_target);

        if(useSkill != null && useSkill._group_id == "3405"){
            // Call For get max duration time
            monster.currentComboDuration = durationTime;
        }

        // Check Chance and duration
        int indexOfstatusEffectList = 0;
        while (indexOfstatusEffectList < statusEffectList.Count)
        {
            if(monster.alreadyAddStatusEffect.Contains(statusEffectList[indexOfstatusEffectList]._id)){
                GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" this statusEffect not count because already add from previous action",5);
                int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                if(indexOf_buffDataList_target != -1){
                    Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                }
                Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
            }else{
                // The source tag is set only on effects that pass the repeat check.
                statusEffectList[indexOfstatusEffectList]._buffSource = "Skill_"+useSkill._id;
                GameLogUtility.Log_Battle("Monster => Buff Name = "+statusEffectList[indexOfstatusEffectList]._name, 5);
                if(statusEffectList[indexOfstatusEffectList]._target == "enemy"){
                    int playerRandomChance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Monster => Random Chance = "+playerRandomChance+" < Monster StatusEffect Chance = "+
                        statusEffectList[indexOfstatusEffectList]._chance,5);
                    if(playerRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                        int monsterRandomChanceResistance = Random.Range(0, 100);
                        GameLogUtility.Log_Battle("Monster => Random Chance = "+monsterRandomChanceResistance+" >= Player Resist Chance = "+
                            CalculatePlayerResistance(statusEffectList[indexOfstatusEffectList]) ,5);
                        if(monsterRandomChanceResistance >= CalculatePlayerResistance(statusEffectList[indexOfstatusEffectList])){
                            // Success
                            int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                            if(indexOf_buffDataList_target != -1){
                                monster.alreadyAddStatusEffect.Add(statusEffectList[indexOfstatusEffectList]._id);
                                SET_PlayerStatusEffect(buffDataList_target[indexOf_buffDataList_target], type);
                                buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                            }
                            Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                            GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",5);
                        }else{
                            int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                            if(indexOf_buffDataList_target != -1){
                                Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                                buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                            }
                            Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                            // Fail
                            GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by player can resist",5);
                        }
                    }else{
                        int indexOf_buffDataList_target = buffDataList_target.FindIndex( x => x._id.Equals(statusEffectList[indexOfstatusEffectList]._target_status_effect_id));
                        if(indexOf_buffDataList_target != -1){
                            Destroy(buffDataList_target[indexOf_buffDataList_target].gameObject);
                            buffDataList_target.RemoveAt(indexOf_buffDataList_target);
                        }
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by effect miss",5);
                    }
                }else{
                    int monsterRandomChance = Random.Range(0, 100);
                    GameLogUtility.Log_Battle("Monster => Random Chance = "+monsterRandomChance+" < Monster StatusEffect Chance = "+
                        statusEffectList[indexOfstatusEffectList]._chance,5);
                    if(monsterRandomChance < statusEffectList[indexOfstatusEffectList]._chance){
                        monster.alreadyAddStatusEffect.Add(statusEffectList[indexOfstatusEffectList]._id);
                        SET_MonsterStatusEffect(statusEffectList[indexOfstatusEffectList], monster, type);
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Success",5);
                    }else{
                        Destroy(statusEffectList[indexOfstatusEffectList].gameObject);
                        // Fail
                        GameLogUtility.Log_Battle(statusEffectList[indexOfstatusEffectList]._name+" Fail by effect miss",5);
                    }
                }
            }

            indexOfstatusEffectList++;
        }
    }

    /// <summary>
    /// Raises a PvP enemy's damage by its own equipped items. Only the player_dmg total is applied,
    /// since a monster attack here always hits the player: 200 with player_dmg 20 gives 240.
    /// </summary>
    private int Calculate_ExtraDamageFromMonsterItem(Monster_Action monster, int currentDmg){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_ExtraStatusEffectList_Item(item_statusEffectList, characterManager.GetPvPEnemyCharacter(monster.Monster_ID)._equipmentItemList, 7);
        float extraDamageFromMonster = 0;
        float extraDamageFromBoss = 0;
        float extraDamageFromPlayer = 0;
        for(int i=0; i<item_statusEffectList.Count; i++){
            if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "monster_dmg"){
                extraDamageFromMonster += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "boss_dmg"){
                extraDamageFromBoss += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "player_dmg"){
                extraDamageFromPlayer += float.Parse(item_statusEffectList[i]._atr_value);
            }else{
                // None
            }
        }
        float totalDmgAfter = currentDmg;
        GameLogUtility.Log_Battle("Monster Item => DMG Monster = "+extraDamageFromMonster+" DMG Boss = "+extraDamageFromBoss
            +" DMG Player = "+extraDamageFromPlayer+" DMG before add extra dmg = "+currentDmg, 4);
        totalDmgAfter += (currentDmg * (extraDamageFromPlayer/100.0f));
        GameLogUtility.Log_Battle("Monster Item => DMG after add extra dmg = "+totalDmgAfter, 4);
        return Mathf.RoundToInt(totalDmgAfter);
    }

    /// <summary>
    /// Lowers the player's damage against a PvP enemy by that enemy's player_def item total: 400
    /// with 25 gives 300.
    /// </summary>
    private int Calculate_ExtraDefenceFromMonsterItem(Monster_Action monster, int currentDmg){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        List<StatusEffect> item_statusEffectList = new List<StatusEffect>();
        item_statusEffectList = GET_ExtraStatusEffectList_Item(item_statusEffectList, characterManager.GetPvPEnemyCharacter(monster.Monster_ID)._equipmentItemList, 8);
        float extraDefenceFromMonster = 0;
        float extraDefenceFromBoss = 0;
        float extraDefenceFromPlayer = 0;
        for(int i=0; i<item_statusEffectList.Count; i++){
            if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "monster_def"){
                extraDefenceFromMonster += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "boss_def"){
                extraDefenceFromBoss += float.Parse(item_statusEffectList[i]._atr_value);
            }else if(item_statusEffectList[i]._target == "self" && item_statusEffectList[i]._type == "player_def"){
                extraDefenceFromPlayer += float.Parse(item_statusEffectList[i]._atr_value);
            }else{
                // None
            }
        }
        float totalDmgAfter = currentDmg;
        GameLogUtility.Log_Battle("Monster Item => DEF Monster = "+extraDefenceFromMonster+" DEF Boss = "+extraDefenceFromBoss
            +" DEF Player = "+extraDefenceFromPlayer+" DMG before extra def = "+currentDmg, 1);
        totalDmgAfter -= (currentDmg * (extraDefenceFromPlayer/100.0f));
        GameLogUtility.Log_Battle("Monster Item => DMG after add extra def = "+totalDmgAfter, 1);
        return Mathf.RoundToInt(totalDmgAfter);
    }

    private BuffData Calculate_StatusEffectStatus(BuffData currentBuffData, StatusEffect useStatusEffect, BuffEffect useBuffEffect){
        // Template on combo calculate status effect
        if(currentBuffData._id == string.Empty){
            currentBuffData._id = useBuffEffect._id;
        }
        if(currentBuffData._name == string.Empty){
            currentBuffData._name = useStatusEffect._name;
        }else{
            currentBuffData._name = currentBuffData._name + "," + useStatusEffect._name;
        }
        currentBuffData._element = useStatusEffect._element;
        currentBuffData._buffType = useStatusEffect._type;
        currentBuffData._life_time += float.Parse(useBuffEffect._life_time);
        currentBuffData._active_time += float.Parse(useStatusEffect._active_time);
        currentBuffData._times_remain = 1;
        currentBuffData._current_stack = 1;
        currentBuffData._max_stack += int.Parse(useStatusEffect._maxstack);
        currentBuffData._permanent = false;

        if(currentBuffData._status == null){
            Status newStat = Instantiate(STATUS_PROTOTYPE);
            currentBuffData._status = newStat;
            newStat.transform.parent = currentBuffData.gameObject.transform;
        }
        currentBuffData._status.PlusNewStatus(useStatusEffect._status);

        return currentBuffData;
    }

    /// <summary>
    /// Resistance percentage a monster has against a debuff, read from enemy, so enemy must hold
    /// this monster's stats. "silent" and "silence" share one stat, "atk" uses weapon-break and
    /// "def" shield-break resistance, and element types are resolved by CalculateElementResist
    /// against the monster's buffs. Any other type gives 0, which every roll passes.
    /// </summary>
    private int CalculateMonsterResistance(Monster_Action monster, BuffData statusEffect){
        int resistance = 0;

        // Buff type condition
        string buffType = statusEffect._buffType;
        if(buffType == "poison"){
            resistance = enemy.STAT_POISON_RESIS;
        }
        else if(buffType == "stun"){
            resistance = enemy.STAT_STUN_RESIS;
        }
        else if(buffType == "sleep"){
            resistance = enemy.STAT_SLEEP_RESIS;
        }
        else if(buffType == "silent" || buffType == "silence"){
            resistance = enemy.STAT_SILENT_RESIS;
        }
        else if(buffType == "atk"){
            resistance = enemy.STAT_WEAPON_BREAK_RESIS;
        }
        else if(buffType == "def"){
            resistance = enemy.STAT_SHIELD_BREAK_RESIS;
        }
        else if(CheckBuffDataTypeWithCheckList(statusEffect._buffType, 9)){
            // Element case useing item/special item to debuff
            resistance = CalculateElementResist(monster._buffDataList, statusEffect);
        }
        return resistance;
    }

    /// <summary>
    /// Player counterpart. Here "atk" and "def" use the break resistances only when the buff lowers
    /// the stat, i.e. _atk_max or _def_per parses as an integer below zero; a positive "atk" or
    /// "def" buff falls through and gets 0. int.Parse throws FormatException on a decimal or blank
    /// field.
    /// </summary>
    private int CalculatePlayerResistance(BuffData statusEffect){
        int resistance = 0;

        // Buff type condition
        string buffType = statusEffect._buffType;
        if(buffType == "poison"){
            resistance = player.STAT_POISON_RESIS;
        }
        else if(buffType == "stun"){
            resistance = player.STAT_STUN_RESIS;
        }
        else if(buffType == "sleep"){
            resistance = player.STAT_SLEEP_RESIS;
        }
        else if(buffType == "silent" || buffType == "silence"){
            resistance = player.STAT_SILENT_RESIS;
        }
        else if(buffType == "atk" && int.Parse(statusEffect._status._atk_max) < 0){
            resistance = player.STAT_WEAPON_BREAK_RESIS;
        }
        else if(buffType == "def" && int.Parse(statusEffect._status._def_per) < 0){
            resistance = player.STAT_SHIELD_BREAK_RESIS;
        }
        else if(CheckBuffDataTypeWithCheckList(buffType, 9)){
            // Element case useing item/special item to debuff
            resistance = CalculateElementResist(characterManager.GetCurrentPlayerCharacter()._buffDataList, statusEffect);
        }
        return resistance;
    }

    /// <summary>
    /// Returns 999, which no roll of 0 to 99 can reach, when the holder has an "anti_status" buff
    /// whose _attribute matches a negative effect; otherwise 0. The effect is looked up by id; when
    /// it names a target effect, that target's value and attribute are tested instead of its own. A
    /// null or empty buff list gives 0.
    /// </summary>
    private int CalculateElementResist(List<BuffData> buffDataList, BuffData statusEffect){
        int resistance = 0;

        if(buffDataList != null && buffDataList.Count > 0){

            // find all target element
            List<BuffData> newBuffDataList = buffDataList.FindAll(x => x._buffType == "anti_status");
            if(newBuffDataList.Count > 0){
                // Check Status Effect Attribute
                StatusEffect currentSkillStatusEffect = statusEffectManager.Find_StatusEffect(statusEffect._id);
                if(currentSkillStatusEffect != null){
                    if(currentSkillStatusEffect._target_status_effect_id == string.Empty){
                        // _atr_value must parse as an integer; only a value below zero counts as
                        // something an anti_status buff can block.
                        if(int.Parse(currentSkillStatusEffect._atr_value) < 0 && null != newBuffDataList.Find(x => x._attribute == currentSkillStatusEffect._attribute)){
                            resistance = 999;
                        }
                    }else{
                        StatusEffect currentSkillStatusEffect_target = statusEffectManager.Find_StatusEffect(statusEffect._target_status_effect_id);
                        if(currentSkillStatusEffect_target != null && int.Parse(currentSkillStatusEffect_target._atr_value) < 0 && null != newBuffDataList.Find(x => x._attribute == currentSkillStatusEffect_target._attribute)){
                            resistance = 999;
                        }
                    }
                }
            }
        }else{
            // Do nothing
        }
        return resistance;
    }

    /// <summary>
    /// Public entry for a player action against targetMonster; returns the monsters hit. An empty
    /// attackID means a basic attack, resolved as a normal or critical single hit; any other id
    /// runs the skill's code type. Damage per monster goes into an array indexed by monster number
    /// minus one, stored on character.currentDamageAllMonster, and the action kind goes to
    /// character.ranAction, with 4 for skills.
    /// </summary>
    public List<Monster_Action> Calculate_Player_Damage(string attackID, Monster_Action targetMonster){
        // Stats are rebuilt on every call, base stats first and buffs second.
        GET_PlayerStatus();
        GET_PlayerStatusAfterCalculateStatusEffect();

        // One slot per monster on the field; slots of monsters not hit stay 0.
        int[] damageArray = new int[character.AllMonster.Count];
        int totalDamage;
        int ranAction;
        bool isCalculateElement = character.isCalculateElement;
        bool isCritical = false;
        // Counted before any skill runs; the skill branch later replaces it with the panel's
        // current sphere count.
        int lightCount = generator.countSelectElement(false);
        List<Monster_Action> affectedMonsterList = new List<Monster_Action>();

        totalDamage = 0;

        // Loads the target's first attack row so its defence and resistances are in enemy for the
        // basic attack.
        GET_MonsterStatus(targetMonster, 0);

        // ranAction: 1 - monster target only, attack normally / 2 - monster target only, critical attack / 3 and above - skill
        if(Random.Range(0,100) < player.STAT_CRITICAL_CHANCE){
            ranAction = 3;
            isCritical = true;
        }else{
            ranAction = Random.Range(1, 3);
        }
        character.isCritical = isCritical;

        // Bonus sphere values are set from the buffed drop stats before the hit is computed;
        // skills set them again at the end.
        character.SetBonusSphereValue(player.STAT_HP_DROP_AMOUNT, player.STAT_HP_DROP_RATE, player.STAT_MP_DROP_AMOUNT, player.STAT_MP_DROP_RATE, lightCount);
        if(ranAction < 3 && attackID == string.Empty){
            // On-hit item effects are rolled before damage, and enemy is not reloaded afterwards,
            // so a debuff landing now does not change this hit.
            Calculate_StatusEffectFromPlayerItem(targetMonster);

            GameLogUtility.Log_Battle("Player => Base ATK = "+player.STAT_ATTACK+"  ATK ERROR = "+player.STAT_ATTACK_ERROR, 1);
            // Integer arithmetic here: ATK 150 with error 10 gives bounds 135 and 165, so damage
            // is 135 to 164.
            totalDamage = Random.Range(player.STAT_ATTACK*(100-player.STAT_ATTACK_ERROR)/100, player.STAT_ATTACK*(100+player.STAT_ATTACK_ERROR)/100);

            // Extra status
            totalDamage = Calculate_ExtraDamageFromPlayerItem(targetMonster, totalDamage);
            if(targetMonster.isPvPEnemy){
                totalDamage = Calculate_ExtraDefenceFromMonsterItem(targetMonster, totalDamage);
            }

            if(isCalculateElement)
            {
                // Basic attacks use CheckElementAttack_New instead of CheckElementCombo, and pass
                // a blank STATUS_DATA so no skill element bonus is added.
                float elementRatio = generator.CheckElementAttack_New(targetMonster.element, targetMonster.number - 1);
                if(character.winElement[targetMonster.number-1]==1){
                    elementRatio += SelectPlayerElementDamage(new STATUS_DATA());
                    totalDamage = (int) (totalDamage * (elementRatio) * SelectMonsterElementDefence());
                }else {
                    totalDamage = (int) (totalDamage * (elementRatio)* SelectMonsterElementDefence());
                }
            }

            GameLogUtility.Log_Battle("Player => DMG after element = "+totalDamage+"  monster DEF = "+enemy.STAT_DEFENCE, 1);
            totalDamage -= enemy.STAT_DEFENCE;
            if(totalDamage < 1)
                totalDamage = 1;
            // A basic attack writes only the target's slot.
            damageArray[targetMonster.number-1] = totalDamage;

            GameLogUtility.Log_Battle("Player => DMG after def = "+totalDamage, 1);

            affectedMonsterList.Add(targetMonster);
        }
        else if(ranAction == 3 && attackID == string.Empty){
            Calculate_StatusEffectFromPlayerItem(targetMonster);

            GameLogUtility.Log_Battle("Player => Base ATK = "+player.STAT_ATTACK+"  ATK ERROR = "+player.STAT_ATTACK_ERROR, 1);
            totalDamage = Random.Range(player.STAT_ATTACK*(100-player.STAT_ATTACK_ERROR)/100, player.STAT_ATTACK*(100+player.STAT_ATTACK_ERROR)/100);

            GameLogUtility.Log_Battle("Player => DMG before cri = "+totalDamage+" CRI DMG = "+player.STAT_CRITICAL_DAMAGE, 1);
            // The critical branch multiplies by critical damage before item bonuses: 150 at 170
            // becomes 255.
            totalDamage = (int)(totalDamage * (player.STAT_CRITICAL_DAMAGE / 100.0f));

            // Extra status
            totalDamage = Calculate_ExtraDamageFromPlayerItem(targetMonster, totalDamage);
            if(targetMonster.isPvPEnemy){
                totalDamage = Calculate_ExtraDefenceFromMonsterItem(targetMonster, totalDamage);
            }

            if(isCalculateElement)
            {
                float elementRatio = generator.CheckElementAttack_New(targetMonster.element, targetMonster.number - 1);
                if(character.winElement[targetMonster.number-1]==1){
                    elementRatio += SelectPlayerElementDamage(new STATUS_DATA());
                    totalDamage = (int) (totalDamage * (elementRatio) * SelectMonsterElementDefence());
                }else {
                    totalDamage = (int) (totalDamage * (elementRatio)* SelectMonsterElementDefence());
                }
            }

            GameLogUtility.Log_Battle("Player => DMG after element = "+totalDamage+"  monster DEF = "+enemy.STAT_DEFENCE, 1);
            totalDamage -= enemy.STAT_DEFENCE;
            if(totalDamage < 1)
                totalDamage = 1;
            damageArray[targetMonster.number-1] = totalDamage;

            GameLogUtility.Log_Battle("Player => DMG after def = "+totalDamage, 1);

            affectedMonsterList.Add(targetMonster);
        }
        else{
            STATUS_DATA attackStatus = new STATUS_DATA();

            if(skillManager == null){
                skillManager = (SkillManager)GameObject.Find("Game_System_Manager/SkillManager").GetComponent("SkillManager");
            }
            // The skill is fetched separately because its group id selects several special cases
            // below, so attackID must exist in the manager's list.
            Skill useSkill = skillManager._list.Find(x => x._id.Equals(attackID));
            // Set status effect from skill, talent, item
            attackStatus = Calculate_ComboAndSkill_Status(attackID, true, characterManager.GetCurrentPlayerCharacter());

            // ACTION_TYPE is split on '/' into actions run in order, and each action on '_' into
            // words such as "attack", "multihit", "normal". Every action needs at least two words,
            // and multihit and spread need a third.
            string[] actionType = attackStatus.ACTION_TYPE.Split('/');

            // Set multi action
            for(int i=0; i<actionType.Length; i++){
                string[] actionTypeWord = actionType[i].ToLower().Split('_');
                if(actionTypeWord[0] == "attack"){
                    // Deal damage
                    GET_PlayerStatus();
                    // Player stats are rebuilt before every attack action so buffs applied by an
                    // earlier buff action of the same code type take effect.
                    GET_PlayerStatusAfterCalculateStatusEffect();
                    if(actionTypeWord[1] == "multihit"){
                        if(actionTypeWord[2] == "normal"){
                            // Start auto attack action skill (Test behavior by change it to attack type multihit normal with % multihit)
                            if(useSkill._group_id == "3301"){
                                // Multihit runs over several calls: a call with the counter at 0
                                // only chooses the hit count and deals nothing, and each later
                                // call deals one hit and counts down.
                                if(character.currentMultiDamageHit == 0){
                                    int value = Random.Range(0,100);
                                    int hitAmount;
                                    // Quad is tested first, then the combined band: quad 10 and
                                    // triple 20 give 4 hits for rolls 0-9, 3 for 10-29 and 2 for
                                    // 30-99.
                                    if(value < attackStatus.STAT_QUAD_HIT_RATE){
                                        hitAmount = 4;
                                    }else if(value < attackStatus.STAT_TRIPLE_HIT_RATE+attackStatus.STAT_QUAD_HIT_RATE){
                                        hitAmount = 3;
                                    }else{
                                        hitAmount = 2;
                                    }
                                    character.currentMultiDamageHit = hitAmount;
                                }else{
                                    totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, targetMonster);
                                    damageArray[targetMonster.number-1] = totalDamage;
                                    character.currentMultiDamageHit--;

                                    affectedMonsterList.Add(targetMonster);
                                }
                            }else if(useSkill._group_id == "3403"){
                                if(character.currentMultiDamageHit == 0){
                                    // Group 3403 takes the hit count straight from STAT_HIT,
                                    // without the minimum of 1 used by the generic case below.
                                    int hitAmount = attackStatus.STAT_HIT;
                                    character.currentMultiDamageHit = hitAmount; 
                                }else{
                                    totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, targetMonster);
                                    damageArray[targetMonster.number-1] = totalDamage;
                                    character.currentMultiDamageHit--;

                                    affectedMonsterList.Add(targetMonster);
                                }
                            // End auto attack action skill
                            }else if(character.currentMultiDamageHit == 0){
                                int hitAmount = attackStatus.STAT_HIT;
                                // A skill with no hit stat still gets one hit.
                                if(hitAmount == 0)
                                    hitAmount = 1;
                                character.currentMultiDamageHit = hitAmount;    
                            }else{
                                totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, targetMonster);
                                damageArray[targetMonster.number-1] = totalDamage;
                                character.currentMultiDamageHit--;
                                
                                affectedMonsterList.Add(targetMonster);
                            }
                        }else if(actionTypeWord[2] == "all"){
                            if(character.currentMultiDamageHit == 0){
                                int hitAmount = attackStatus.STAT_HIT;
                                if(hitAmount == 0)
                                    hitAmount = 1;
                                character.currentMultiDamageHit = hitAmount;    
                            }else{
                                // Damage all target
                                for(int j=0; j<character.AllMonster.Count; j++){
                                    // Dead monsters are skipped, and enemy is reloaded for each
                                    // monster because the damage helpers read it.
                                    // STAT_EXTRA_DAMAGE is then added as a percentage on top: 200
                                    // with 25 gives 250.
                                    if(character.AllMonster[j].current_hitpoint > 0)
                                    {
                                        GET_MonsterStatus(character.AllMonster[j], 0);
                                        totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, character.AllMonster[j]);
                                        totalDamage += (int)(totalDamage * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f));
                                        damageArray[j] = totalDamage;

                                        affectedMonsterList.Add(character.AllMonster[j]);
                                    }
                                }
                                character.currentMultiDamageHit--;
                                character.currentDamageAllMonster = damageArray;
                            }
                        }
                    }else if(actionTypeWord[1] == "all"){
                        // Damage all target
                        for(int j=0; j<character.AllMonster.Count; j++){
                            // Same reload-per-monster pattern as multihit on all, without the
                            // extra damage percentage.
                            if(character.AllMonster[j].current_hitpoint > 0){
                                GET_MonsterStatus(character.AllMonster[j], 0);
                                totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, character.AllMonster[j]);
                                damageArray[j] = totalDamage;

                                affectedMonsterList.Add(character.AllMonster[j]);
                            }
                        }
                        character.currentDamageAllMonster = damageArray;
                    }else if(actionTypeWord[1] == "spread"){
                        if(actionTypeWord[2] == "row" || actionTypeWord[2] == "all"){
                            Debug.Log("Attack Spread row");
                            // Damage all target
                            for(int j=0; j<character.AllMonster.Count; j++){
                                // The chosen target takes base damage and is put first in the
                                // returned list; every other living monster takes base damage plus
                                // STAT_EXTRA_DAMAGE percent, rounded up. The words "row" and "all"
                                // are handled alike.
                                if(character.AllMonster[j]==targetMonster){
                                    GET_MonsterStatus(targetMonster, 0);
                                    totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, targetMonster);
                                    affectedMonsterList.Insert(0, character.AllMonster[j]);
                                }else if(character.AllMonster[j].current_hitpoint > 0){
                                    GET_MonsterStatus(character.AllMonster[j], 0);
                                    totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, character.AllMonster[j]);
                                    totalDamage += Mathf.CeilToInt(totalDamage * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f));

                                    affectedMonsterList.Add(character.AllMonster[j]);
                                }
                                damageArray[j] = totalDamage;
                            }
                        }
                    }else if(actionTypeWord[1] == "special"){
                        // Nothing
                    }else{
                        // Normal case
                        // Calculate damage
                        totalDamage = Calculate_ComboAndSkill_Damage(attackStatus, isCritical, isCalculateElement, targetMonster);
                        // Special attack
                        if(useSkill._group_id == "3104"){
                            // Group 3104: ownDamageHitPoint is STAT_HITPOINT_PERCENT of max HP.
                            // When its size exceeds current HP it is capped at current HP minus 1
                            // and the added damage scales by current over requested. Example: -30%
                            // of 1000 is -300; with 200 HP left the ratio is 200 / -300, own
                            // becomes -199, and |-199 * -0.667| adds 132. With 500 HP left, 300 is
                            // added.
                            character.ownDamageHitPoint = (int)(attackStatus.STAT_HITPOINT_PERCENT / 100.0f * character.Stat_Hitpoint);
                            float ratio = 1f;
                            Debug.Log(character.ownDamageHitPoint+" "+character.currentHitPoint);
                            if(Mathf.Abs(character.ownDamageHitPoint) > character.currentHitPoint){
                                ratio = ((float)character.currentHitPoint/(float)character.ownDamageHitPoint);
                                character.ownDamageHitPoint = (character.currentHitPoint - 1) * -1;
                            }
                            Debug.Log(character.ownDamageHitPoint);
                            totalDamage += (int)Mathf.Abs(character.ownDamageHitPoint * ratio);
                        }else if(useSkill._group_id == "3204"){
                            // S.P conversion skill
                            var returnSp = (((float)character.shield_guage.UseManaByPercent(Mathf.Abs(attackStatus.STAT_MANAPOINT)))/((float)Mathf.Abs(attackStatus.STAT_MANAPOINT)));
                            // Damage from SP is the ratio of UseManaByPercent's return value to
                            // the requested |STAT_MANAPOINT|, times STAT_EXTRA_DAMAGE percent of
                            // the player's attack: ratio 1, extra 50 and ATK 200 add 100.
                            var damageFromSp = returnSp*(attackStatus.STAT_EXTRA_DAMAGE/100.0f)*player.STAT_ATTACK;
                            Debug.Log(damageFromSp+" "+totalDamage);
                            totalDamage += Mathf.RoundToInt(damageFromSp);
                        }
                        damageArray[targetMonster.number-1] = totalDamage;

                        affectedMonsterList.Add(targetMonster);
                    }
                }else if(actionTypeWord[0] == "buff"){
                    // Give status effect
                    if(actionTypeWord[1] == "all"){
                        // Check Chance and duration
                        for(int j=0; j<character.AllMonster.Count; j++){
                            // Buff all loads each living monster into enemy so its own resistances
                            // apply, then runs the skill's effects on it with type "all".
                            if(character.AllMonster[j].current_hitpoint > 0){
                                GET_MonsterStatus(character.AllMonster[j], 0);
                                Calculate_StatusEffectFromPlayerAction(attackID, character.AllMonster[j], actionTypeWord[1]);
                            }
                        }
                    }else if(actionTypeWord[1] == "stack"){
                        // Check Chance and duration
                        Calculate_StatusEffectFromPlayerAction(attackID, targetMonster, actionTypeWord[1]);
                    }else if(actionTypeWord[1] == "condition"){
                        Debug.Log("Buff Condition");
                        Calculate_StatusEffectFromPlayerAction(attackID, targetMonster, actionTypeWord[1]);
                    }else{
                        Debug.Log("Buff Normal");
                        // Groups 3105 and 2402 set ownDamageHitPoint to minus
                        // STAT_HITPOINT_PERCENT of max HP before the effects run.
                        if(useSkill._group_id == "3105" || useSkill._group_id == "2402")
                            character.ownDamageHitPoint = (int)(attackStatus.STAT_HITPOINT_PERCENT / 100.0f * character.Stat_Hitpoint) * -1;
                        Calculate_StatusEffectFromPlayerAction(attackID, targetMonster, actionTypeWord[1]);
                    }
                }else{
                    // Nothing
                }
            }
            
            // Skills recompute bonus sphere drops: the base values with the panel's current sphere
            // count first, then the skill's own drop stats added.
            lightCount = generator.currentSphereNum;
            ranAction = 4;
            character.SetBonusSphereValue(player.STAT_HP_DROP_AMOUNT, player.STAT_HP_DROP_RATE, player.STAT_MP_DROP_AMOUNT, player.STAT_MP_DROP_RATE, lightCount);
            character.AddBonusSphereValue(attackStatus.STAT_HP_DROP_AMOUNT, attackStatus.STAT_HP_DROP_RATE, attackStatus.STAT_MP_DROP_AMOUNT, attackStatus.STAT_MP_DROP_RATE);
        }
        character.ranAction = ranAction;
        character.currentDamageAllMonster = damageArray;

        return affectedMonsterList;
    }

    /// <summary>
    /// Public entry for a monster attack on the player; returns the damage, or 0 for actions that
    /// only buff or only set up a multihit. attackIndex 0 is the normal attack; any other index
    /// runs Attack_id and Attack_type at that index. Player and monster stats are rebuilt first.
    /// </summary>
    public int Calculate_Monster_Damage(int attackIndex, Monster_Action targetMonster)
    {
        int totalDamage = 0;
        bool isCritical = false;
        bool isCalculateElement = true;
        int lightCount = 3; // Fix for light = 3

        GET_PlayerStatus();
        GET_PlayerStatusAfterCalculateStatusEffect();
        GET_MonsterStatus(targetMonster, attackIndex);

        // Check that monster is PVPMonster Attribute
        if(targetMonster.isPvPEnemy){
            // PvP enemies get their bonus sphere values up front and may switch element off; other
            // monsters always count element.
            targetMonster.SetBonusSphereValue(enemy.STAT_HP_DROP_AMOUNT, enemy.STAT_HP_DROP_RATE, enemy.STAT_MP_DROP_AMOUNT, enemy.STAT_MP_DROP_RATE, lightCount);
            isCalculateElement = targetMonster.isCalculateElement;
        }
        
        // Normal attacks roll a critical only for PvP enemies, whose item effects are rolled
        // first; other monsters never crit here.
        if(attackIndex == 0)
        {
            if(targetMonster.isPvPEnemy){
                // Calculate Item status effect
                Calculate_StatusEffectFromMonsterItem(targetMonster);

                // Check Critical
                if(Random.Range(0,100) < enemy.STAT_CRITICAL_CHANCE){
                    isCritical = true;
                }
                targetMonster.isCritical = isCritical;
            }
            // Normal attack
            totalDamage = Calculate_Monster_DamageWithElement(isCalculateElement, targetMonster, isCritical);
        }
        else
        {
            if(skillManager == null){
                skillManager = (SkillManager)GameObject.Find("Game_System_Manager/SkillManager").GetComponent("SkillManager");
            }
            string attackID = targetMonster.Attack_id[attackIndex];
            // Skills come from the skill manager's full list even for PvP enemies, while the stat
            // block below uses pvpEnemyData for talents.
            Skill useSkill = skillManager._list.Find(x => x._id.Equals(attackID));

            // Normal Skill attack
            string[] actionType = targetMonster.Attack_type[attackIndex].ToLower().Split('/');
            // Action words come from the monster's Attack_type, lower-cased, not from the skill's
            // code type.
            STATUS_DATA attackStatus = Calculate_ComboAndSkill_Status(attackID, targetMonster.isPvPEnemy, targetMonster.pvpEnemyData);
            for(int i=0; i<actionType.Length; i++){
                string[] actionTypeWord = actionType[i].Split('_');
                if(actionTypeWord[0] == "attack"){
                    // Take damage
                    GET_MonsterStatus(targetMonster, attackIndex);
                    // The monster is reloaded before each attack action, so buffs from an earlier
                    // action of the same attack count. Multihit follows the player rules, except
                    // the generic case has no minimum of one hit.
                    if(actionTypeWord[1] == "multihit"){
                        if(actionTypeWord[2] == "normal"){
                            // Start auto attack action skill (Test behavior by change it to attack type multihit normal with % multihit)
                            if(useSkill._group_id == "3301"){
                                if(targetMonster.currentMultiDamageHit == 0){
                                    int value = Random.Range(0,100);
                                    int hitAmount;
                                    if(value < attackStatus.STAT_QUAD_HIT_RATE){
                                        hitAmount = 4;
                                    }else if(value < attackStatus.STAT_TRIPLE_HIT_RATE+attackStatus.STAT_QUAD_HIT_RATE){
                                        hitAmount = 3;
                                    }else{
                                        hitAmount = 2;
                                    }
                                    targetMonster.currentMultiDamageHit = hitAmount;
                                }else{
                                    totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                                    targetMonster.currentMultiDamageHit--;
                                }
                            }else if(useSkill._group_id == "3403"){
                                if(targetMonster.currentMultiDamageHit == 0){
                                    int hitAmount = attackStatus.STAT_HIT;
                                    targetMonster.currentMultiDamageHit = hitAmount; 
                                }else{
                                    totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                                    targetMonster.currentMultiDamageHit--;
                                }
                            // End auto attack action skill
                            }else if(targetMonster.currentMultiDamageHit == 0){
                                int hitAmount = attackStatus.STAT_HIT;
                                targetMonster.currentMultiDamageHit = hitAmount;    
                            }else{
                                totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                                targetMonster.currentMultiDamageHit--;
                            }
                        }else if(actionTypeWord[2] == "all"){
                            if(targetMonster.currentMultiDamageHit == 0){
                                int hitAmount = attackStatus.STAT_HIT;
                                targetMonster.currentMultiDamageHit = hitAmount;    
                            }else{
                                // Multihit on all deals damage only while the player is alive, and
                                // adds STAT_EXTRA_DAMAGE percent.
                                if(character.currentHitPoint > 0){
                                    totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                                    totalDamage += (int)(totalDamage * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f));
                                }
                                targetMonster.currentMultiDamageHit--;
                            }
                        }
                    }else if(actionTypeWord[1] == "special"){
                        // Special attacks deal skill damage and then add one term for each of the
                        // skill's once-duration dmg or max_hp effects.
                        totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                        List<StatusEffect> allStatusEffectList = new List<StatusEffect>();
                        allStatusEffectList = GET_StatusEffectList_All(allStatusEffectList, useSkill, targetMonster.isPvPEnemy, targetMonster.pvpEnemyData);
                        allStatusEffectList = GET_StatusEffectList_SpecialList(allStatusEffectList);

                        for(int statusListIndex = 0; statusListIndex < allStatusEffectList.Count; statusListIndex++){
                            if(actionTypeWord[2] == "target"){
                                if(allStatusEffectList[statusListIndex]._type == "dmg"){
                                    if(allStatusEffectList[statusListIndex]._ref_atr == "hp"){
                                        // With "target", each dmg effect adds STAT_EXTRA_DAMAGE
                                        // percent of the player's current HP (ref hp) or max HP
                                        // (ref max_hp): 20 against 800 current HP adds 160.
                                        totalDamage += (int)Mathf.Abs(character.currentHitPoint * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f));
                                    }else if(allStatusEffectList[statusListIndex]._ref_atr == "max_hp"){
                                        totalDamage += (int)Mathf.Abs(character.Stat_Hitpoint * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f));
                                    }
                                }
                            }else if(actionTypeWord[2] == "self"){
                                if(allStatusEffectList[statusListIndex]._type == "max_hp"){
                                    int healPercent = int.Parse(allStatusEffectList[statusListIndex]._atr_value);
                                    if(allStatusEffectList[statusListIndex]._ref_atr == "hp"){
                                        // With "self", a max_hp effect sets ownDamageHitPoint to
                                        // the absolute share of the monster's own current or max
                                        // HP.
                                        targetMonster.ownDamageHitPoint = (int)Mathf.Abs(targetMonster.current_hitpoint * (healPercent / 100.0f));
                                    }else if(allStatusEffectList[statusListIndex]._ref_atr == "max_hp"){
                                        targetMonster.ownDamageHitPoint = (int)Mathf.Abs(targetMonster.Hit_point * (healPercent / 100.0f));
                                    }
                                }
                            }
                        }
                    }else{
                        // Normal case
                        totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                        // Special Skill
                        if(useSkill._group_id == "3104"){
                            // Darkrow Curse Mark Skill
                            targetMonster.ownDamageHitPoint = (int)(attackStatus.STAT_HITPOINT_PERCENT / 100.0f * targetMonster.current_hitpoint);
                            // The monster version of group 3104 uses the monster's current HP as
                            // its base and compares signed values: 30 percent of 500 is 150, which
                            // is below 500, so 150 is added unchanged.
                            float ratio = 1f;
                            if(targetMonster.ownDamageHitPoint > targetMonster.current_hitpoint){
                                ratio = ((float)targetMonster.current_hitpoint/(float)targetMonster.ownDamageHitPoint);
                                targetMonster.ownDamageHitPoint = targetMonster.current_hitpoint - 1;
                            }
                            totalDamage += (int)Mathf.Abs(targetMonster.ownDamageHitPoint * ratio);
                        }else if(useSkill._group_id == "3204"){
                            // S.P conversion skill
                            int currentMana = Mathf.Abs(attackStatus.STAT_MANAPOINT);
                            // Group 3204 drains up to |STAT_MANAPOINT| from the monster: asking 50
                            // with 20 left takes 20 for a ratio of 0.4, and with extra 100 and ATK
                            // 300 that adds round(0.4 * 1.0 * 300) = 120.
                            float tempMana = currentMana;
                            if(currentMana > targetMonster.current_manapoint){
                                tempMana = targetMonster.current_manapoint;
                                targetMonster.current_manapoint = 0;
                            }else{                                   
                                targetMonster.current_manapoint -= tempMana;
                            }
                            float returnMana = tempMana / currentMana;
                            totalDamage += Mathf.RoundToInt(returnMana * (attackStatus.STAT_EXTRA_DAMAGE / 100.0f) * enemy.STAT_ATTACK);
                        }
                    }
                }else if(actionTypeWord[0] == "buff"){
                    // Give status effect
                    if(actionTypeWord[1] == "call"){
                        // Started on this component, so the coroutine stops if this component's
                        // GameObject is deactivated or destroyed.
                        StartCoroutine(targetMonster.CallNewMonster());
                    }else if(actionTypeWord[1] == "clear"){
                        // Clear active buff 
                        targetMonster.ClearAllBuff();
                    }else if(actionTypeWord[1] == "all"){
                        // Buff all walks character.AllMonster, so every living monster, the caster
                        // included, receives the effects with its own stats loaded.
                        for(int j=0; j<character.AllMonster.Count; j++){
                            if(character.AllMonster[j].current_hitpoint > 0)
                            {
                                GET_MonsterStatus(character.AllMonster[j], 0);
                                // Check Chance and duration
                                Calculate_StatusEffectFromMonsterAction(targetMonster.Attack_id[attackIndex], character.AllMonster[j], actionTypeWord[1]);
                            }
                        }
                    }else if(actionTypeWord[1] == "special"){
                        // Special buffs also compute skill damage; their effect values are
                        // negated, so a negative _atr_value becomes a positive share of current or
                        // max HP passed to getHealEffect.
                        totalDamage = Calculate_MonsterSkill_Damage(attackStatus, isCalculateElement, targetMonster);
                        List<StatusEffect> allStatusEffectList = new List<StatusEffect>();
                        allStatusEffectList = GET_StatusEffectList_All(allStatusEffectList, useSkill, targetMonster.isPvPEnemy, targetMonster.pvpEnemyData);
                        allStatusEffectList = GET_StatusEffectList_SpecialList(allStatusEffectList);

                        for(int statusListIndex = 0; statusListIndex < allStatusEffectList.Count; statusListIndex++){
                            if(actionTypeWord[2] == "self"){
                                if(allStatusEffectList[statusListIndex]._type == "max_hp"){
                                    int healPercent = int.Parse(allStatusEffectList[statusListIndex]._atr_value) * -1;
                                    if(allStatusEffectList[statusListIndex]._ref_atr == "hp"){
                                        targetMonster.ownDamageHitPoint = (int)(targetMonster.current_hitpoint * (healPercent / 100.0f));
                                    }else if(allStatusEffectList[statusListIndex]._ref_atr == "max_hp"){
                                        targetMonster.ownDamageHitPoint = (int)(targetMonster.Hit_point * (healPercent / 100.0f));
                                    }
                                    targetMonster.getHealEffect(targetMonster.ownDamageHitPoint);
                                }
                            }else if(actionTypeWord[2] == "ally"){
                                if(allStatusEffectList[statusListIndex]._type == "max_hp"){
                                    int healPercent = int.Parse(allStatusEffectList[statusListIndex]._atr_value) * -1;
                                    // For "ally" every living monster gets a new
                                    // ownDamageHitPoint, and getHealEffect is then called for each
                                    // monster in the list with its current ownDamageHitPoint.
                                    for(int monsterIndex = 0; monsterIndex < character.AllMonster.Count; monsterIndex++){
                                        if(character.AllMonster[monsterIndex].current_hitpoint > 0)
                                        {
                                            if(allStatusEffectList[statusListIndex]._ref_atr == "hp"){
                                                character.AllMonster[monsterIndex].ownDamageHitPoint = (int)(character.AllMonster[monsterIndex].current_hitpoint * (healPercent / 100.0f));
                                            }else if(allStatusEffectList[statusListIndex]._ref_atr == "max_hp"){
                                                character.AllMonster[monsterIndex].ownDamageHitPoint = (int)(character.AllMonster[monsterIndex].Hit_point * (healPercent / 100.0f));
                                            }
                                        }
                                        character.AllMonster[monsterIndex].getHealEffect(character.AllMonster[monsterIndex].ownDamageHitPoint);
                                    }
                                }
                            }
                        } 
                    }else{
                        // Other buff words apply the skill's effects with the monster as caster:
                        // self effects land on it, enemy ones on the player.
                        Calculate_StatusEffectFromMonsterAction(targetMonster.Attack_id[attackIndex], targetMonster, actionTypeWord[1]);
                        if(useSkill._group_id == "3105" || useSkill._group_id == "2402")
                            targetMonster.ownDamageHitPoint = (int)(attackStatus.STAT_HITPOINT_PERCENT / 100.0f * targetMonster.Hit_point) * -1;
                    }
                }else{
                    // Nothing
                }
            }
            // Skill attacks set and then add the sphere drop values, using the fixed light count.
            targetMonster.SetBonusSphereValue(enemy.STAT_HP_DROP_AMOUNT, enemy.STAT_HP_DROP_RATE, enemy.STAT_MP_DROP_AMOUNT, enemy.STAT_MP_DROP_RATE, lightCount);
            targetMonster.AddBonusSphereValue(attackStatus.STAT_HP_DROP_AMOUNT, attackStatus.STAT_HP_DROP_RATE, attackStatus.STAT_MP_DROP_AMOUNT, attackStatus.STAT_MP_DROP_RATE);
        }
        return totalDamage;
    }

    /// <summary>
    /// Coroutine for the counter strike. The caster is the player unless isPlayer is false and the
    /// monster is a PvP enemy, in which case positions swap and the enemy's gender picks the
    /// effect. Damage is computed at once with isExtraCondition raised and applied after delay.
    /// currentCharacter must have learned a group-3305 skill, since the id is read from its list in
    /// both branches.
    /// </summary>
    public IEnumerator DeadlyCounterAction(Monster_Action targetMonster, bool isPlayer, float delay, PlayerCharacter currentCharacter){
        string sex = character.Stat_Sex.ToLower();
        Vector3 casterPosition = character.transform.position;
        Vector3 targetPosition = targetMonster.transform.position;
        if(!isPlayer && targetMonster.isPvPEnemy){
            sex = targetMonster.pvpEnemyData._gender.ToLower();
            casterPosition = targetMonster.transform.position;
            targetPosition = character.transform.position;
        }
        if(isPlayer){
            // Instantiate effect
            GameObject shadow = MonoBehaviour.Instantiate(character.resourcePoolManager.GetEffectAssetFromPool("Thief/Combo", "ShadowStep_"+sex, Game_ResourcePool_Manager.EffectType.characterBattleEffect));
            shadow.transform.position = casterPosition;
            shadow.transform.LookAt(targetPosition);
            shadow.transform.localEulerAngles = new Vector3(shadow.transform.localEulerAngles.x, shadow.transform.localEulerAngles.y - 90f, shadow.transform.localEulerAngles.z);
        }else if(!isPlayer && targetMonster.isPvPEnemy){
            // Instantiate effect
            GameObject shadow = MonoBehaviour.Instantiate(targetMonster.resourcePoolManager.GetEffectAssetFromPool("Thief/Combo", "ShadowStep_"+sex, Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect));
            shadow.transform.position = casterPosition;
            shadow.transform.LookAt(targetPosition);
            shadow.transform.localEulerAngles = new Vector3(shadow.transform.localEulerAngles.x, shadow.transform.localEulerAngles.y - 90f, shadow.transform.localEulerAngles.z);
        }
        GET_PlayerStatus();
        GET_PlayerStatusAfterCalculateStatusEffect();
        GET_MonsterStatus(targetMonster, 0);
        int damage = 0;
        // Raised before the stat lookup so GET_StatusEffectList_All takes the general path for the
        // group-3305 skill and removes its first "counter" effect; that method clears the flag
        // only when the caster is a character.
        isExtraCondition = true;

        // Skill temp
        string attackId = currentCharacter._learnSkillList.Find(x => x._group_id.Equals("3305"))._id;

        STATUS_DATA attackStatus;
        if(isPlayer){
            attackStatus = Calculate_ComboAndSkill_Status(attackId, true, currentCharacter);
            // Player counter damage has element off and so uses the pattern ratio; the critical is
            // still rolled inside.
            damage = Calculate_ComboAndSkill_Damage(attackStatus, false, false, targetMonster);
            yield return new WaitForSeconds(delay);
            character.DeadlyCounterAction(targetMonster, damage);
        }else{
            attackStatus = Calculate_ComboAndSkill_Status(attackId, false, null);
            // Monster counter damage uses the monster skill formula with element off.
            damage = Calculate_MonsterSkill_Damage(attackStatus, false, targetMonster);
            yield return new WaitForSeconds(delay); 
            targetMonster.DeadlyCounterAction(damage);
        }
    }

    /// <summary>
    /// Coroutine for the delayed bomb. Without isPlayer, the player's group-3401 skill hits
    /// targetMonster; with it, the monster stored on character.Monster hits the player. Each side
    /// runs the hit effect, applies status effects, waits 2.25 seconds, computes damage on freshly
    /// loaded stats, and restores the actor's position and rotation if the effect call returned
    /// true.
    /// </summary>
    public IEnumerator DeadlyCropAction(BuffData currentBuffData, string attackID, Monster_Action targetMonster, bool isPlayer, float delay){
        yield return new WaitForSeconds(delay);
        int damage = 0;
        if(!isPlayer){
            string bombId;
            STATUS_DATA attackStatus;
            GET_PlayerStatus();
            GET_PlayerStatusAfterCalculateStatusEffect();
            bombId = characterManager.GetCurrentPlayerCharacter()._learnSkillList.Find(x => x._group_id.Equals("3401"))._id;
            attackStatus = Calculate_ComboAndSkill_Status(bombId, true, characterManager.GetCurrentPlayerCharacter());
            // The flag is raised after the stat block is built, so that build takes the group-3401
            // branch and only the status-effect pass below takes the general path and drops the
            // fixed effect.
            isExtraCondition = true;

            // Do action effect
            Vector3 oldEuler = targetMonster.transform.eulerAngles;
            // Its result decides whether position and rotation are restored at the end.
            bool canAction = targetMonster.DeadlyCropActionEffect(true, false);
            // Do it last
            Calculate_StatusEffectFromPlayerAction(bombId, targetMonster, "normal");

            // Damage uses monster stats reloaded after the wait, so debuffs applied just above
            // count.
            yield return new WaitForSeconds(2.25f);
            // Set damage of turn left
            GET_MonsterStatus(targetMonster, 0);
            damage = Calculate_ComboAndSkill_Damage(attackStatus, false, false, targetMonster);
            StartCoroutine(targetMonster.DeadlyCropActionDamage(damage));

            if(canAction){
                yield return new WaitForSeconds(0.4f);
                targetMonster.transform.position = targetMonster.startPosition;
                targetMonster.transform.eulerAngles = oldEuler;
            }   
        }else{
            Monster_Action currentMonster = character.Monster;
            string bombId;
            STATUS_DATA attackStatus;
            GET_MonsterStatus(currentMonster, 0);
            bombId = currentMonster.pvpEnemyData._learnSkillList.Find(x => x._group_id.Equals("3401"))._id;
            attackStatus = Calculate_ComboAndSkill_Status(bombId, false, currentMonster.pvpEnemyData);
            // Same ordering as the other branch: the stat block is built before the flag is
            // raised.
            isExtraCondition = true;

            // Do action effect
            Vector3 oldEuler = character.transform.eulerAngles;
            bool canAction = false;
            // Once the battle has ended, the hit effect and status effects are skipped, but damage
            // is still computed and dealt after the wait.
            if(!character.CheckEndBattleCondition()){
                canAction = character.DeadlyCropActionEffect();
                // Do it last
                Calculate_StatusEffectFromMonsterAction(bombId, currentMonster, "normal");
            }

            yield return new WaitForSeconds(2.25f);
            // Set damage of turn left
            GET_PlayerStatus();
            GET_PlayerStatusAfterCalculateStatusEffect();
            // Here enemy holds character.Monster's stats while targetMonster supplies the item and
            // element checks.
            damage = Calculate_MonsterSkill_Damage(attackStatus, false, targetMonster);
            yield return new WaitForSeconds(0.1f);
            character.getHit(damage, string.Empty, string.Empty, currentMonster, bombId, false);
        
            if(canAction){
                yield return new WaitForSeconds(0.3f);
                character.transform.position = character.startPosition;
                character.transform.eulerAngles = oldEuler;
            }
        }
    }

    // UI and Particle
    private void Create_Particle(bool isExtra, GameObject particle, GameObject targetObj){
        // Reparents a pending particle under the buff object when isExtra is set and the particle
        // exists.
        if(isExtra){
            // new extra set 
            if(particle != null){
                particle.transform.parent = targetObj.transform;
                particle = null;
            }
        }
    }

    // New room to calculate
    private bool CheckDurationTypeWithCheckList(string durationType, int listNumber){
        // Only list 1 exists; any other number leaves list null and Contains then throws
        // NullReferenceException. Matching is exact and case-sensitive.
        List<string> list;
        if(listNumber == 1){
            list = DURATIONTYPE_CHECKLIST_1;
        }else{
            list = null;
        }
        return list.Contains(durationType);
    }

    /// <summary>
    /// Membership test for the nine buff-type lists by number; list 1 holds the types kept out of
    /// the stat fold. An unknown number leaves list null and the Contains call throws, and matching
    /// is exact and case-sensitive.
    /// </summary>
    public bool CheckBuffDataTypeWithCheckList(string buffType, int listNumber){
        List<string> list;
        if(listNumber == 1){
            list = BUFFDATA_CHECKLIST_1;
        }else if(listNumber == 2){
            list = BUFFDATA_CHECKLIST_2;
        }else if(listNumber == 3){
            list = BUFFDATA_CHECKLIST_3;
        }else if(listNumber == 4){
            list = BUFFDATA_CHECKLIST_4;
        }else if(listNumber == 5){
            list = BUFFDATA_CHECKLIST_5;
        }else if(listNumber == 6){
            list = BUFFDATA_CHECKLIST_6;
        }else if(listNumber == 7){
            list = BUFFDATA_CHECKLIST_7;
        }else if(listNumber == 8){
            list = BUFFDATA_CHECKLIST_8;
        }else if(listNumber == 9){
            list = BUFFDATA_CHECKLIST_9;
        }else{
            list = null;
        }
        return list.Contains(buffType);
    }

    private bool CheckSkillWithCheckList(string skillId, int listNumber){
        List<string> list;
        if(listNumber == 1){
            list = SKILL_CHECKLIST_1;
        }else{
            list = null;
        }
        return list.Contains(skillId);
    }

    private bool CheckTalentWithCheckList(string talentId, int listNumber){
        // Same pattern for talent ids; only list 1 exists.
        List<string> list;
        if(listNumber == 1){
            list = TALENT_CHECKLIST_1;
        }else{
            list = null;
        }
        return list.Contains(talentId);
    }

    /// <summary>
    /// Returns true only for a source ref equal to the empty string, so null or any text keeps a
    /// buff out of the player's stat fold.
    /// </summary>
    private bool CheckBuffDataSourceRef(string buffSourceRef){
        if(buffSourceRef != string.Empty)
            return false;
        else
        {
            return true;
        }
    }

    // New Part ===========================================================
    // Cal sub method
    private float EDIT_StatusEffectList_BuffData(
        List<StatusEffect> statusEffectList,
        ref List<BuffData> buffDataList, 
        ref List<BuffData> buffDataList_target
        )
    {
        // use for duration
        int indexOfduration = statusEffectList.FindIndex(x => x._type.Equals("duration"));
        // use for stack
        int indexOfstack = statusEffectList.FindIndex(x => x._type.Equals("stack"));
        // use for chance
        int indexOfchance = statusEffectList.FindIndex(x => x._type.Equals("chance"));

        // Turns status effects into BuffData objects. The first effects of type "duration",
        // "stack" and "chance" act as modifiers: they get no BuffData and instead supply duration,
        // max stack and chance to all the others; a second effect of one of those types is treated
        // as ordinary. Enemy-targeted effects also get a BuffData for their linked target effect
        // in buffDataList_target.
        string duration = "0";
        string maxStack = "0";
        string chance = "0";

        int indexStatusEffect = 0;
        while (indexStatusEffect < statusEffectList.Count)
        {
            if(indexOfduration != indexStatusEffect && indexOfstack != indexStatusEffect && indexOfchance != indexStatusEffect){
                BuffData newBuffData = Instantiate(BUFFDATA);

                // Reset for each effect so values do not carry over; the duration left by the last
                // effect is what the method returns.
                duration = "0"; maxStack = "0"; chance = "0";
                // With a duration modifier only "once" and "battle_time" effects take its value;
                // without one, "battle_time" effects use their own _duration_value; everything
                // else gets "0".
                if(indexOfduration != -1){
                    if(statusEffectList[indexStatusEffect]._duration_type == "once" || statusEffectList[indexStatusEffect]._duration_type == "battle_time"){
                        duration = statusEffectList[indexOfduration]._duration_value;
                    }else{
                        duration = "0";
                    }
                }else{
                    if(statusEffectList[indexStatusEffect]._duration_type == "battle_time"){
                        duration = statusEffectList[indexStatusEffect]._duration_value;
                    }else{
                        duration = "0";
                    }
                }
                
                // Without a stack modifier every buff allows a single stack.
                if(indexOfstack != -1){
                    maxStack = statusEffectList[indexOfstack]._maxstack;
                }else{
                    maxStack = "1";
                }

                if(indexOfchance != -1){
                    chance = statusEffectList[indexOfchance]._chance;
                }else{
                    chance = statusEffectList[indexStatusEffect]._chance;
                }

                buffDataList.Add(statusEffectManager.CalculateBuffDataFromStatusEffect(newBuffData, statusEffectList[indexStatusEffect], duration, maxStack, chance));

                if(statusEffectList[indexStatusEffect]._target == "enemy"){
                    // The linked effect is found by _target_status_effect_id; a missing id
                    // produces no target buff, and the carrier then has nothing to apply on
                    // success.
                    StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(statusEffectList[indexStatusEffect]._target_status_effect_id));
                    if(newStatusEffect != null){
                        BuffData newBuffDataForTarget = Instantiate(BUFFDATA);
                        // The linked buff uses its own duration when it is "battle_time" and the
                        // carrier's otherwise, always with its own chance and the carrier's max
                        // stack.
                        if(newStatusEffect._duration_type == "battle_time"){
                            buffDataList_target.Add(statusEffectManager.CalculateBuffDataFromStatusEffect(newBuffDataForTarget, newStatusEffect, newStatusEffect._duration_value, maxStack, newStatusEffect._chance));
                        }else{
                            buffDataList_target.Add(statusEffectManager.CalculateBuffDataFromStatusEffect(newBuffDataForTarget, newStatusEffect, duration, maxStack, newStatusEffect._chance));
                        }
                    }
                }
            }
            indexStatusEffect++;
        }
        // Parses the last ordinary effect's duration: for [A once, D duration "5", B always], A
        // gets "5" and B "0", so 0 is returned. An empty list, or one holding only modifiers,
        // returns 0.
        return float.Parse(duration);
    }

    // Cal sub method
    private List<StatusEffect> GET_StatusEffectList_BuffData(List<StatusEffect> allStatusEffectList){
        
        // Without a duration modifier, drops once-duration effects that are neither bomb, counter,
        // stack nor chance and not aimed at the enemy; for target "self" these are exactly the
        // effects GET_StatusEffectList_Status keeps. With a duration modifier the list is returned
        // unchanged. The list passed in is modified and returned.
        if( allStatusEffectList.FindIndex(x => x._type.Equals("duration")) == -1){
            int x = 0;
            // x advances only when an element is kept, because RemoveAt shifts the next one into
            // position x.
            while (x < allStatusEffectList.Count)
            {
                if(allStatusEffectList[x]._duration_type == "once" && !CheckBuffDataTypeWithCheckList(allStatusEffectList[x]._type, 2)
                && allStatusEffectList[x]._target != "enemy")
                {
                    allStatusEffectList.RemoveAt(x);
                }else{
                    x++;
                }
            }
        }
        return allStatusEffectList;
    }

    // Cal sub method
    private List<StatusEffect> GET_StatusEffectList_SpecialList(List<StatusEffect> allStatusEffectList){
        // Keeps only once-duration effects of type dmg or max_hp, removing the rest in place.
        int x = 0;
        while (x < allStatusEffectList.Count)
        {
            if(allStatusEffectList[x]._duration_type != "once" || !CheckBuffDataTypeWithCheckList(allStatusEffectList[x]._type, 6)){
                allStatusEffectList.RemoveAt(x);
            }else{
                x++;
            }
        }
        return allStatusEffectList;
    }

    // Cal sub method
    private List<StatusEffect> GET_StatusEffectList_Status(List<StatusEffect> allStatusEffectList){
        // Without a duration modifier, keeps only self-targeted once-duration effects outside
        // BUFFDATA_CHECKLIST_2; with one, returns a new empty list so the skill adds no stats.
        if(allStatusEffectList.FindIndex(x => x._type.Equals("duration")) == -1){
            int x = 0;
            while (x < allStatusEffectList.Count)
            {
                if(allStatusEffectList[x]._target != "self" || allStatusEffectList[x]._duration_type != "once" 
                    || CheckBuffDataTypeWithCheckList(allStatusEffectList[x]._type, 2)){
                    allStatusEffectList.RemoveAt(x);
                }else{
                    x++;
                }
            }
        }else{
            allStatusEffectList = new List<StatusEffect>();
        }
        return allStatusEffectList;
    }

    /// <summary>
    /// Collects equipped-item effects of duration "always" whose type is in the given list, by
    /// resolving each item id and then each of its effect ids. Unknown items and ids are skipped;
    /// an item listed twice contributes twice.
    /// </summary>
    private List<StatusEffect> GET_ExtraStatusEffectList_Item(List<StatusEffect> item_statusEffectList, List<InventoryItem> itemList, int listNumber){
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        for(int i=0; i<itemList.Count; i++){
            Item currentItem = itemManager.Find_Item(itemList[i]._item_id);
            int statusEffectIndex = 0;
            while (currentItem != null && statusEffectIndex < currentItem._statusEffectList.Count)
            {
                StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(currentItem._statusEffectList[statusEffectIndex]));
                if(newStatusEffect != null && newStatusEffect._duration_type == "always" && CheckBuffDataTypeWithCheckList(newStatusEffect._type, listNumber)){
                    item_statusEffectList.Add(newStatusEffect);
                }
                statusEffectIndex++;
            }
        }
        return item_statusEffectList;
    }

    /// <summary>
    /// Same walk as GET_ExtraStatusEffectList_Item, but keeps "always" effects aimed at the enemy
    /// whatever their type.
    /// </summary>
    private List<StatusEffect> GET_StatusEffectList_Item(List<StatusEffect> item_statusEffectList, List<InventoryItem> itemList)
    {
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }
        if(itemManager == null){
            itemManager = (ItemManager)GameObject.Find("Game_System_Manager/ItemManager").GetComponent("ItemManager");
        }

        for(int i=0; i<itemList.Count; i++){
            Item currentItem = itemManager.Find_Item(itemList[i]._item_id);
            int statusEffectIndex = 0;
            while (currentItem != null && statusEffectIndex < currentItem._statusEffectList.Count)
            {
                StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(currentItem._statusEffectList[statusEffectIndex]));
                if(newStatusEffect != null && newStatusEffect._duration_type == "always" && newStatusEffect._target == "enemy"){
                    item_statusEffectList.Add(newStatusEffect);
                }
                statusEffectIndex++;
            }
        }
        return item_statusEffectList;
    }

    // Cal sub method
    private List<StatusEffect> GET_StatusEffectList_All(List<StatusEffect> skill_statusEffectList, Skill useSkill, bool isCharacter, PlayerCharacter currentCharacter){
        // Gathers the effects a skill contributes, appending to the given list; a null skill adds
        // nothing. Groups 3305 and 3401 without isExtraCondition each take a fixed source: the
        // first learned talent in TALENT_CHECKLIST_1, or one effect by id. Every other case adds
        // the skill's own effects and, for characters, those of each learned talent named in the
        // skill's _talent_list.
        if(statusEffectManager == null){
            statusEffectManager = (StatusEffectManager)GameObject.Find("Game_System_Manager/StatusEffectManager").GetComponent("StatusEffectManager");
        }

        // Get current status Skill data ==========================================
        if(useSkill != null)
        {
            // Only add status effect when the extra condition is met
            if(useSkill._group_id == "3305" && !isExtraCondition){
                // currentCharacter must be non-null here; the break means only the first matching
                // talent is used.
                for(int i=0; i<currentCharacter._learnTalentList.Count; i++){
                    if(CheckTalentWithCheckList(currentCharacter._learnTalentList[i]._id, 1)){
                        Talent useTalent = currentCharacter._learnTalentList[i];
                        int indexStatusEffect = 0;
                        while (indexStatusEffect < useTalent._status_effect_list.Count)
                        {
                            StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(useTalent._status_effect_list[indexStatusEffect]));
                            if(newStatusEffect != null){
                                skill_statusEffectList.Add(newStatusEffect);
                            }
                            indexStatusEffect++;
                        }
                        break;
                    }
                }
            }else if(useSkill._group_id == "3401" && !isExtraCondition){
                // A single effect looked up by a fixed id; nothing is added if it is not in the
                // manager's list.
                StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals("660010000"));
                if(newStatusEffect != null){
                    skill_statusEffectList.Add(newStatusEffect);
                }
            }else{
                int indexSkill = 0;
                while (indexSkill < useSkill._status_effect_list.Count)
                {
                    StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(useSkill._status_effect_list[indexSkill]));
                    if(newStatusEffect != null){
                        skill_statusEffectList.Add(newStatusEffect);
                    }
                    indexSkill++;
                }

                // Merge talent status
                if(isCharacter){
                    // Talents are merged in learned order, after the skill's own effects.
                    int indexTalent = 0;
                    while (indexTalent < currentCharacter._learnTalentList.Count)
                    {
                        if(useSkill._talent_list.FindIndex(x => x.Equals(currentCharacter._learnTalentList[indexTalent]._id)) != -1){
                            Talent useTalent = currentCharacter._learnTalentList[indexTalent];
                            int indexStatusEffect = 0;
                            while (indexStatusEffect < useTalent._status_effect_list.Count)
                            {
                                StatusEffect newStatusEffect = statusEffectManager._list.Find(x => x._id.Equals(useTalent._status_effect_list[indexStatusEffect]));
                                if(newStatusEffect != null){
                                    skill_statusEffectList.Add(newStatusEffect);
                                }
                                indexStatusEffect++;
                            }
                        }
                        indexTalent++;
                    }

                    // Reset skill status condition
                    if(isExtraCondition){
                        if(useSkill._group_id == "3305"){
                            // With the extra condition, the first "counter" effect (group 3305) or
                            // the fixed effect (group 3401) is removed; List.Remove with the null
                            // from a failed Find just returns false. The flag is then cleared, so
                            // it lasts for one lookup.
                            skill_statusEffectList.Remove(skill_statusEffectList.Find(x => x._type.Equals("counter")));
                        }else if(useSkill._group_id == "3401"){
                            skill_statusEffectList.Remove(skill_statusEffectList.Find(x => x._id.Equals("660010000")));
                        }
                        isExtraCondition = false;
                    }
                }
            }
        }

        return skill_statusEffectList;
    }

    // Cal sub method
    private STATUS_DATA CalculateStatusDataFromStatusEffectList(STATUS_DATA oldStatusData, List<StatusEffect> statusEffectList, Skill useSkill){

        // Sums effect stats into the given block. An effect handled by CalculateBuffDataFromRefAtr
        // adds only that term; otherwise every field is added with int.Parse, so the strings must
        // be whole numbers and a blank or decimal value throws. ACTION_TYPE is set to the skill's
        // code type on every pass.
        for(int i=0; i<statusEffectList.Count; i++){

            if(!CalculateBuffDataFromRefAtr(statusEffectList[i], ref oldStatusData)){
                oldStatusData.STAT_HITPOINT += int.Parse(statusEffectList[i]._status._hp);
                oldStatusData.STAT_HITPOINT_PERCENT += int.Parse(statusEffectList[i]._status._hp_per);
                oldStatusData.STAT_MANAPOINT += int.Parse(statusEffectList[i]._status._mp);
                oldStatusData.STAT_ATTACK += int.Parse(statusEffectList[i]._status._atk_min);
                oldStatusData.STAT_ATTACK_PERCENT += int.Parse(statusEffectList[i]._status._atk_max);
                oldStatusData.STAT_ATTACK_ERROR += int.Parse(statusEffectList[i]._status._atk_err);
                oldStatusData.STAT_CRITICAL_CHANCE += int.Parse(statusEffectList[i]._status._cri_chance);
                oldStatusData.STAT_CRITICAL_DAMAGE += int.Parse(statusEffectList[i]._status._cri_dmg);
                oldStatusData.STAT_EXTRA_DAMAGE += int.Parse(statusEffectList[i]._status._extra_dmg);
                oldStatusData.STAT_DEFENCE += int.Parse(statusEffectList[i]._status._def);
                oldStatusData.STAT_DEFENCE_PERCENT += int.Parse(statusEffectList[i]._status._def_per);
                oldStatusData.STAT_HIT += int.Parse(statusEffectList[i]._status._hit);
                oldStatusData.STAT_TRIPLE_HIT_RATE += int.Parse(statusEffectList[i]._status._triple_hit);
                oldStatusData.STAT_QUAD_HIT_RATE += int.Parse(statusEffectList[i]._status._quad_hit);
                oldStatusData.STAT_FIRE_DMG += int.Parse(statusEffectList[i]._status._fire_damage);
                oldStatusData.STAT_WATER_DMG += int.Parse(statusEffectList[i]._status._water_damage);
                oldStatusData.STAT_EARTH_DMG += int.Parse(statusEffectList[i]._status._earth_damage);
                oldStatusData.STAT_WIND_DMG += int.Parse(statusEffectList[i]._status._wind_damage);
                oldStatusData.STAT_DARK_DMG += int.Parse(statusEffectList[i]._status._dark_damage);
                oldStatusData.STAT_LIGHT_DMG += int.Parse(statusEffectList[i]._status._light_damage);
                oldStatusData.STAT_FIRE_DEF += int.Parse(statusEffectList[i]._status._fire_defence);
                oldStatusData.STAT_WATER_DEF += int.Parse(statusEffectList[i]._status._water_defence);
                oldStatusData.STAT_EARTH_DEF += int.Parse(statusEffectList[i]._status._earth_defence);
                oldStatusData.STAT_WIND_DEF += int.Parse(statusEffectList[i]._status._wind_defence);
                oldStatusData.STAT_DARK_DEF += int.Parse(statusEffectList[i]._status._dark_defence);
                oldStatusData.STAT_LIGHT_DEF += int.Parse(statusEffectList[i]._status._light_defence);
                oldStatusData.STAT_MP_DROP_RATE += int.Parse(statusEffectList[i]._status._mp_drop_rate); 
                oldStatusData.STAT_MP_DROP_AMOUNT += int.Parse(statusEffectList[i]._status._mp_drop_amount);
                oldStatusData.STAT_HP_DROP_RATE += int.Parse(statusEffectList[i]._status._hp_drop_rate);
                oldStatusData.STAT_HP_DROP_AMOUNT += int.Parse(statusEffectList[i]._status._hp_drop_amount);
                oldStatusData.STAT_POISON_RESIS += int.Parse(statusEffectList[i]._status._poison_resis); 
                oldStatusData.STAT_STUN_RESIS += int.Parse(statusEffectList[i]._status._stun_resis); 
                oldStatusData.STAT_SLEEP_RESIS += int.Parse(statusEffectList[i]._status._sleep_resis); 
                oldStatusData.STAT_SILENT_RESIS += int.Parse(statusEffectList[i]._status._silent_resis); 
                oldStatusData.STAT_WEAPON_BREAK_RESIS += int.Parse(statusEffectList[i]._status._weapon_break_resis); 
                oldStatusData.STAT_SHIELD_BREAK_RESIS += int.Parse(statusEffectList[i]._status._shield_break_resis); 
            }

            oldStatusData.ACTION_TYPE = useSkill._code_type;
        }
        return oldStatusData;
    }

    private bool CalculateBuffDataFromRefAtr(StatusEffect currentStatusEffect, ref STATUS_DATA oldData){
        bool isFound = false;
        // Adds an attack percent that grows with the main character's missing HP: value × (max −
        // current) / max. Value 50, max 1000 and current 400 give (int)(50 × 600 / 1000) = 30. It
        // always reads the main character's HP and returns true only for this one ref, attribute
        // and type combination.
        if(currentStatusEffect._ref_atr == "max_hp-hp" && currentStatusEffect._attribute == "atk" && currentStatusEffect._atr_affect_type == "percent"){
            oldData.STAT_ATTACK_PERCENT += (int) (float.Parse(currentStatusEffect._atr_value) * (character.Stat_Hitpoint - character.currentHitPoint) / (float)character.Stat_Hitpoint);
            isFound = true;
        }
        return isFound;
    }

}
