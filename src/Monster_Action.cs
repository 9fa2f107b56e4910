using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Monster_Action : MonoBehaviour
{
    /// <summary>
    /// Filled by Setup_Monster_FromMonsterList for non-PvP monsters. CallNewMonster and
    /// UseBuffWhenStartStage search its _skillList, and CheckDeadlyCropAction reads its _type.
    /// </summary>
    public MonsterCharacter monster_property;
    public Character_Action Player;
    public BuffData_Controller buff_controller;
    public Game_ResourcePool_Manager resourcePoolManager;
    public List<BuffData> _buffDataList = null;
    /// <summary>
    /// Created in Start and cleared at every Attack and Set_Attack, so it holds status effects for
    /// the current attack only.
    /// </summary>
    public List<string> alreadyAddStatusEffect = null;
    /// <summary>
    /// The child object named "StatusEffectList", found in Start; it carries the
    /// BuffData_Controller.
    /// </summary>
    public GameObject statusEffectList;

    private GenMonster genMon;
    private Monster_Stat_Calculate cal_Stat;
    private Monster_Projectile_Effect Projectile_Effect;
    private Calculate_Damage damage_controller;
    private Character_Attack characterAttack;
    private Monster_PvPAi monster_pvpAi;

    // Animation
    private Animation monsterAnimation;
    private Animation subMonsterAnimation;

    private Game_Analytic_Manager Analytic_Controller;
    private Game_Sound_Manager SoundManager;
    private GameInstantiateUtility gameInstantiateUtility;

    // Logic Inside
    public float Attack_Timer;
    /// <summary>
    /// Normally rolled with the int overload of Random.Range(Speed_min, Speed_max), whose upper
    /// bound is exclusive. For example, Speed 3..6 yields 3, 4 or 5 seconds, and equal bounds yield
    /// Speed_min.
    /// </summary>
    public float Attack_Cooldown;
    public float currentComboDuration;
    /// <summary>
    /// PvP only: stored by Set_Attack and copied into Attack_Cooldown by RandomAttack.
    /// </summary>
    public float NewCooldown;
    /// <summary>
    /// Time since the last hit of a multi-hit attack. It is compared with attack_hit_period.
    /// </summary>
    private float current_period;
    public int hit_damage;
    private int damage;
    /// <summary>
    /// Index into every per-attack array (Attack_action, attack_hit, attack_hit_delay and the rest)
    /// for the attack in progress.
    /// </summary>
    public int attack_random;
    /// <summary>
    /// Boss-specific form number. SelectActionMode appends it to animation names for elora and roc,
    /// and GetDamage uses it for immunity.
    /// </summary>
    public int monster_form;
    /// <summary>
    /// Counts the HP thresholds already used by the form-change routines, so that each threshold
    /// fires once. Baraku uses it as a round counter.
    /// </summary>
    public int change_form_number;
    /// <summary>
    /// Shared counter whose meaning depends on the boss: seeds for elora, hits taken in form 2 for
    /// roc, attack picks in form 1 for kallikantzaros, and attack picks for baraku.
    /// </summary>
    public int change_form_count;
    public int currentMultiDamageHit;
    /// <summary>
    /// Hits already dealt by the current multi-hit attack. Update resets it to 0 once all hits are
    /// done.
    /// </summary>
    private int current_hit;
    /// <summary>
    /// Sum of all Percent_action weights, added up in Setup_Monster_FromMonsterList. RandomAttack
    /// uses it as the exclusive upper bound of its roll.
    /// </summary>
    private int sumWeight_attack;
    public bool isDead;
    public bool haveBomb;
    /// <summary>
    /// While false, Update's attack branch does nothing, so scripted coroutines (form changes,
    /// falls, summons) hold the monster still until they set it back to true.
    /// </summary>
    public bool canActtack_Manual;
    public bool isCritical;
    public bool isExtraParticle;
    public bool isCalculateElement;
    public bool isAttacking;
    /// <summary>
    /// When set, GetDamage takes the block path, which halves or buff-adjusts direct hits.
    /// </summary>
    public bool isBlock;
    /// <summary>
    /// True while a form-change coroutine runs. It suppresses hit animations, makes some bosses
    /// immune, and stops the idle reset in Update.
    /// </summary>
    public bool isChangingForm;
    public bool isCombo;
    public GameObject extraParticle;
    /// <summary>
    /// PvP only: maps "1" to attack 0, and the first four characters of each later Attack_id to the
    /// first index carrying that prefix.
    /// </summary>
    private Dictionary<string, int> acttackIndexList;

    // Monster Action
    private bool attacked;
    /// <summary>
    /// Set when a "call" attack starts and cleared when CallNewMonster finishes.
    /// BloodsnoutSelectAttack reads it to avoid calling again.
    /// </summary>
    private bool isCalling;
    /// <summary>
    /// Gate for Update's attack cycle, set by SetSelectAttack or SetMonsterPvPAi.
    /// </summary>
    private bool isReady;
    public int monster_position;
    public int monster_positionSlot;
    public int ownDamageHitPoint;
    /// <summary>
    /// Read by BonusSphereDrop: each Number is a count of tries, and each Chance is a percent
    /// rolled against 0..99 per try.
    /// </summary>
    public float plusPercentHeartSphereNumber;
    public float plusPercentHeartSphereChance;
    public float plusPercentManaSphereNumber;
    public float plusPercentManaSphereChance;
    private List<GameObject> amplifySubEffect;
    private GameObject amplifyEffect;

    /// <summary>
    /// Handle to Elora's running form-change coroutine, kept so a newer change can stop the older
    /// one first.
    /// </summary>
    private IEnumerator currentMonsterChangeForm;
    /// <summary>
    /// Position saved before a skill move. MoveMonsterBackToOriginalPosition restores it for
    /// kallikantzaros; the fall and cart code also refresh it.
    /// </summary>
    private Vector3 original_position;
    private Vector3 original_eulerAngle;

    //Extra For PvP
    public bool isPvPEnemy;
    public bool isBoss;
    public string current_element;
    public string current_pattern;
    /// <summary>
    /// Restored by MoveMonsterBackToOriginalPosition and RotateMonsterBackToOriginalEulerAngle
    /// after a skill camera sequence. KallikantzarosParentToCart refreshes startPosition.
    /// </summary>
    public Vector3 startPosition;
    public Vector3 startRotation;

    // Monster Stat
    public string Monster_ID;
    public string Monster_name;
    public string element;
    public string attackType;
    public float size;
    public int Level;
    public int number;
    public int exp;
    public int job_exp;
    public int money;
    /// <summary>
    /// Filled from each skill's damage and damage_error in Setup_Monster_FromMonsterList.
    /// </summary>
    public int[] Attack_min;
    public int[] Attack_max;
    public float current_manapoint;
    public int current_hitpoint;
    public int Hit_point;
    public int Defence;
    public int Poison_Resis;
    public int Stun_Resis;
    public int Sleep_Resis;
    public int Silent_Resis;
    public int Weaponbreak_Resis;
    public int Shieldbreak_Resis;
    public string[] Attack_id;
    public string[] Attack_name;
    public string[] Attack_action;
    public string[] Attack_type;
    /// <summary>
    /// Relative selection weight of each attack. Weight 0 means RandomAttack never picks it
    /// directly.
    /// </summary>
    public int[] Percent_action;
    /// <summary>
    /// Hit count per attack. Update treats 1 as a single hit, 0 as a special or non-damaging
    /// action, and anything else as repeated hits spaced by attack_hit_period.
    /// </summary>
    public int[] attack_hit;
    /// <summary>
    /// Seconds after the cooldown is reached during which the wind-up animation plays before hits
    /// resolve.
    /// </summary>
    public float[] attack_hit_delay;
    public float[] attack_hit_period;
    public int Speed_min;
    public int Speed_max;
    //Extra For PvP 
    public int Stat_Manapoint;
    public int Stat_Critical_chance;
    public int Stat_Critical_damage;
    public int Stat_Attack_Error;
    public int Stat_Fire_Chance;
    public int Stat_Water_Chance;
    public int Stat_Wind_Chance;
    public int Stat_Earth_Chance;
    public int Stat_Light_Chance;
    public int Stat_Dark_Chance;
    public int Stat_Fire_DMG;
    public int Stat_Water_DMG;
    public int Stat_Wind_DMG;
    public int Stat_Earth_DMG;
    public int Stat_Light_DMG;
    public int Stat_Dark_DMG;
    public int Stat_Fire_DEF;
    public int Stat_Water_DEF;
    public int Stat_Wind_DEF;
    public int Stat_Earth_DEF;
    public int Stat_Light_DEF;
    public int Stat_Dark_DEF;
    public int Stat_MP_Drop_Rate;
    public int Stat_HP_Drop_Rate;
    public int Stat_MP_Drop_Amount;
    public int Stat_HP_Drop_Amount;
    public PlayerCharacter pvpEnemyData;

    // Drop Item
    public ArrayList dropItemList;
    public string dropItemId;
    /// <summary>
    /// Any nonzero value makes a death spawn a drop object.
    /// </summary>
    public int dropItem;

    /// <summary>
    /// Created by CreateHPBar. SetHP and CreateAttackNoti call into it, so both expect CreateHPBar
    /// to have run first.
    /// </summary>
    public Monster_HP_Small SetHPBarStat;
    /// <summary>
    /// Prefab cloned for every floating damage number in SetTextDamagePosition.
    /// </summary>
    public GameObject DAMAGEPOINT;
    private GameObject UI_Camera;
    private UIRoot cameraRoot;

    void Start()
    {
        // Managers are looked up by their scene object names, so those objects must exist when
        // this runs.
        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        resourcePoolManager = GameObject.Find("Game_ResourcePool_Manager").GetComponent<Game_ResourcePool_Manager>();
        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

        // A Player assigned beforehand is kept. Otherwise the scene object "MainCharacter" is
        // used.
        if (Player == null)
        {
            Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
        }
        cal_Stat = gameObject.GetComponent<Monster_Stat_Calculate>();
        Projectile_Effect = GameObject.Find("Main Camera").GetComponent<Monster_Projectile_Effect>();
        damage_controller = Camera.main.gameObject.GetComponent<Calculate_Damage>();
        characterAttack = Camera.main.gameObject.GetComponent<Character_Attack>();
        cameraRoot = GameObject.Find("UI").GetComponent<UIRoot>();
        UI_Camera = GameObject.Find("UI/Camera");

        statusEffectList = transform.Find("StatusEffectList").gameObject;
        alreadyAddStatusEffect = new List<string>();

        buff_controller = statusEffectList.GetComponent<BuffData_Controller>();
        // The buff controller needs both this monster and the player to evaluate effects, and it
        // is queried every frame in Update through CanAttack.
        buff_controller.SetMonsterData(this, Player);

        monsterAnimation = GetComponent<Animation>();

        canActtack_Manual = true;
        // Per-boss starting setup. Elora and servant troll start with manual attacks off, so
        // Update waits for scripted events. Roc starts in form 0, and queen candy starts shielded.
        if (Monster_name.ToLower() == "bruno")
        {
            SelectActionMode(1, 0f, "Idle");
        }
        else if (Monster_name.ToLower() == "elora")
        {
            canActtack_Manual = false;
        }
        else if (Monster_name.ToLower() == "roc")
        {
            monster_form = 0;
        }
        else if (Monster_name.ToLower() == "servant troll")
        {
            canActtack_Manual = false;
            // Only the side effects of this call matter, because its return value is discarded.
            damage_controller.Calculate_Monster_Damage(1, this);
        }
        else if (Monster_name.ToLower() == "queen candy")
        {
            QueenCandyCreateShieldEffect();
        }
    }
    /// <summary>
    /// Makes this monster the player's target unless the player is mid-attack or mid-skill. number
    /// is 1-based, since other methods index Player arrays with number - 1.
    /// </summary>
    void OnClick()
    {
        if (!Player.isAttacking && !Player.isSkilling)
        {
            Player.selectMon = number;
            Player.CheckSelectMonster();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The cycle advances only while this monster and the player are both alive, the player is
        // not using a skill, the battle has started, and no buff forbids attacking.
        if (isReady && !Player.isSkilling && !isDead && !Player.isDead && Player.isMonsterStart && buff_controller.CanAttack())
        {
            // Scripted phase: the timer is frozen while a coroutine controls the monster.
            if (!canActtack_Manual)
            {

            }
            else if (Attack_Timer < Attack_Cooldown)
            {
                Attack_Timer += Time.deltaTime;
            }
            else if (Attack_Timer >= Attack_Cooldown && Attack_Timer < (Attack_Cooldown + attack_hit_delay[attack_random]))
            {
                Attack_Timer += Time.deltaTime;
                if (!attacked)
                {
                    attacked = true;
                    Attack();
                }
            }
            else
            {
                // PvP opponents let their AI choose the attack once, at the end of the wind-up.
                if (isPvPEnemy && !attacked)
                {
                    attacked = true;
                    monster_pvpAi.RandomAttack();
                }
                if (attack_hit[attack_random] == 1)
                {
                    if (isPvPEnemy)
                    {
                        if (!isAttacking)
                        {
                            isAttacking = true;
                            // A critical PvP hit passes 3 as the critical value to
                            // Character_Attack_Flow.
                            int critical = 0;
                            if (isCritical)
                            {
                                critical = 3;
                            }
                            // PvP attack 0 goes through the basic attack flow with precomputed
                            // damage. Other indices go through the skill flow, with the index
                            // passed as a string.
                            if (attack_random == 0)
                            {
                                damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                                characterAttack.Character_Attack_Flow(gameObject, Player.gameObject, false, critical, current_element, damage);
                            }
                            else
                            {
                                characterAttack.Character_Skill_Flow(gameObject, Player.gameObject, false, attack_random.ToString(), current_element);
                            }
                        }
                    }
                    else
                    {
                        damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                        // A zero result skips getHit. RandomAttack then resets the timer to 0, so
                        // the next frame is back in the waiting phase.
                        if (damage != 0)
                        {
                            Player.getHit(damage, element, attackType, this, Attack_id[attack_random], false);
                        }
                        RandomAttack();
                    }
                }
                else if (attack_hit[attack_random] == 0)
                {
                    if (Attack_type[attack_random].ToString().Contains("attack"))
                    {
                        // Zero-hit "attack" types rewind the timer instead of ending the cycle.
                        // For example, with cooldown 4 and period 1 the timer becomes 3, and one
                        // second later Attack fires again with attack 0, without a new cooldown
                        // roll.
                        Attack_Timer = Attack_Cooldown - attack_hit_period[attack_random];
                        attack_random = 0;
                        attacked = false;
                    }
                    else
                    {
                        if (isPvPEnemy)
                        {
                            if (!isAttacking)
                            {
                                isAttacking = true;
                                characterAttack.Character_Skill_Flow(gameObject, Player.gameObject, false, attack_random.ToString(), current_element);
                            }
                        }
                        else
                        {
                            if (Attack_type[attack_random].ToString().Contains("call"))
                            {
                                // A call action only raises isCalling. Bloodsnout is the only
                                // monster here that summons from this branch.
                                isCalling = true;
                                if (Monster_name.ToLower() == "bloodsnout")
                                {
                                    StartCoroutine(BloodsnoutCallMonster());
                                }
                            }
                            else if (Monster_name.ToLower() == "kallikantzaros")
                            {
                                // The Doll attack is reflected back when the player is blocking.
                                // Otherwise it plays the curse effect, and the computed damage is
                                // only stored in the damage field here.
                                if (Attack_action[attack_random].Equals("Doll"))
                                {
                                    if (Player.isBlock)
                                    {
                                        StartCoroutine(Player.ReflectToTroll());
                                    }
                                    else
                                    {
                                        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.KALI_CURSED);
                                        GameObject effectkalli = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Target_Hit", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                                        effectkalli.transform.position = Player.transform.position;
                                        damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                                    }
                                }
                                else
                                {
                                    damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                                }
                            }
                            else
                            {
                                damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                            }
                            RandomAttack();
                        }
                    }
                }
                else
                {
                    if (isPvPEnemy)
                    {
                        if (!isAttacking)
                        {
                            isAttacking = true;
                            characterAttack.Character_Skill_Flow(gameObject, Player.gameObject, false, attack_random.ToString(), current_element);
                        }
                    }
                    else if (current_hit < attack_hit[attack_random])
                    {
                        if (current_period < attack_hit_period[attack_random])
                        {
                            current_period += Time.deltaTime;
                        }
                        else
                        {
                            current_period = 0;
                            current_hit++;
                            damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
                            Player.getHit(damage, element, attackType, this, Attack_id[attack_random], false);
                        }
                    }
                    else
                    {
                        // After the last hit, all counters reset. RandomAttack rolls the cooldown
                        // again for non-PvP monsters.
                        current_hit = 0;
                        current_period = 0;
                        Attack_Timer = 0;
                        Attack_Cooldown = UnityEngine.Random.Range(Speed_min, Speed_max);
                        attacked = false;
                        RandomAttack();
                    }
                }
            }
        }
        else if (Player.isSkilling && attacked)
        {
            if (Attack_Timer > Attack_Cooldown)
            {
                Attack_Timer = Attack_Cooldown;
                attacked = false;
            }
            if (!isChangingForm)
            { 
            // Stops every clip and then plays Idle immediately, unless a form change owns the
            // animation.
            SelectActionMode(5, 0, string.Empty);
                SelectActionMode(0, 0, "Idle");
            }
        }
        else if (Player.isDead && attacked)
        {
            // When the player dies mid-attack, the cycle is abandoned and Idle is queued.
            Attack_Timer = 0;
            attacked = false;
            SelectActionMode(3, 0, "Idle");
        }
    }

    /// <summary>
    /// Starts combat for this monster. PvP setup waits in a coroutine for the AI component, while
    /// other monsters pick an attack and get an HP bar at once.
    /// </summary>
    public void SetSelectAttack()
    {
        if (isPvPEnemy)
        {
            StartCoroutine(SetMonsterPvPAi());
        }
        else
        {
            isReady = true;
            RandomAttack();
            CreateHPBar();
        }
    }

    /// <summary>
    /// Ends the current cycle and prepares the next, resetting the timer and per-attack flags.
    /// Non-PvP monsters roll a new cooldown and attack. PvP monsters take NewCooldown and hand the
    /// turn back to the AI.
    /// </summary>
    public void RandomAttack()
    {
        Attack_Timer = 0;
        attacked = false; isAttacking = false; isCombo = false;
        ownDamageHitPoint = 0;
        if (!isPvPEnemy)
        {
            Attack_Cooldown = UnityEngine.Random.Range(Speed_min, Speed_max);

            // Weighted pick: the roll in [0, sum) is reduced by each weight until it reaches 0 or
            // below. With weights 50/30/20, a roll of 60 gives 10, then -20, so attack 1 is
            // chosen. A roll of 50 hits exactly 0 and picks attack 0. If every weight is 0,
            // nothing is picked and attack_random keeps its old value.
            int num = UnityEngine.Random.Range(0, sumWeight_attack);
            for (int i = 0; i < Percent_action.Length; i++)
            {
                num -= Percent_action[i];
                if (num <= 0 && Percent_action[i] > 0)
                {
                    attack_random = i;
                    break;
                }
            }

            // CHeck Specific Monster Attack
            if (Monster_name.ToLower() == "bloodsnout")
            {
                BloodsnoutSelectAttack();
            }
            else if (Monster_name.ToLower() == "roc")
            {
                RocSelectAttack();
            }
            else if (Monster_name.ToLower() == "kallikantzaros")
            {
                KallikantzarosSelectAttack();
            }
            else if (Monster_name.ToLower() == "baraku")
            {
                GuildBossSelectAttack();
            }
            else if (Monster_name.ToLower() == "queen candy")
            {
                QueenCandySelectAttack();
            }
        }
        else
        {
            Attack_Cooldown = NewCooldown;
            monster_pvpAi.EndTurn();
        }
    }
    /// <summary>
    /// Called by the PvP AI to choose the next move. The Dictionary indexer throws
    /// KeyNotFoundException for an id that Setup_Monster_FromMonsterList did not register.
    /// </summary>
    public void Set_Attack(string attackId, int cooldown, string element, string pattern)
    {
        alreadyAddStatusEffect.Clear();
        attack_random = acttackIndexList[attackId];
        NewCooldown = cooldown;
        current_element = element;
        current_pattern = pattern;

    }
    /// <summary>
    /// Starts the wind-up: cross-fades the attack animation, queues Idle, shows the warning above
    /// the HP bar, lets the player auto-block, and launches the projectile effect for the attack's
    /// animation name.
    /// </summary>
    public void Attack()
    {
        String SelectName = Attack_action[attack_random];
        SelectActionMode(2, 0.2f, SelectName);
        SelectActionMode(3, 0, "Idle");
        CreateAttackNoti();
        Player.AutoBlock();
        StartCoroutine(Projectile_Effect.SkillEffect(SelectName, this, 1));
        alreadyAddStatusEffect.Clear();
    }

    /// <summary>
    /// Only a PvP opponent that is not attacking, and whose buffs allow defending, delegates to its
    /// AI.
    /// </summary>
    public void Defend()
    {
        if (!isAttacking && buff_controller.CanDefend() && isPvPEnemy)
        {
            monster_pvpAi.Defend();
        }
    }

    public void Block()
    {
        StartCoroutine(characterAttack.Character_Block_Flow(gameObject, false));
    }

    /// <summary>
    /// The counter is played as a skill whose index is found from the attack id through the PvP
    /// prefix map.
    /// </summary>
    public void Counter(string attackId)
    {
        isAttacking = true;
        characterAttack.Character_Skill_Flow(gameObject, Player.gameObject, false, acttackIndexList[attackId].ToString(), current_element);
    }

    /// <summary>
    /// Subtracts dmg, so a negative value heals, capped at Hit_point. HP is not floored at 0 here;
    /// callers treat 0 or less as death.
    /// </summary>
    public void SetHP(int dmg)
    {
        current_hitpoint = current_hitpoint - dmg;
        if (current_hitpoint > Hit_point)
        {
            current_hitpoint = Hit_point;
        }
        // Servant troll cannot drop below 1 HP through this method, though this comparison is not
        // lower-cased.
        if (Monster_name == "servant troll" && current_hitpoint < 1)
        {
            current_hitpoint = 1;
        }
        // For belphegor, damage of exactly 9999 sets HP straight to 0.
        if (Monster_name.ToLower() == "belphegor" && dmg == 9999)
        {
            current_hitpoint = 0;
        }
        SetHPBarStat.Update_HP_Bar();
    }

    /// <summary>
    /// Single entry point for damage and healing. isDrop allows bonus spheres, isEffect marks
    /// status-effect damage, isHeal marks healing, and isElement shows the player's element result
    /// on the number.
    /// </summary>
    public void GetDamage(bool isDrop, int dmg, bool isEffect, bool isHeal, bool isElement)
    {
        // Hits arriving after either side has died are ignored completely.
        if (isDead || Player.isDead) { return; }
        // The block path applies only to direct hits. If the buff controller leaves the damage
        // unchanged it is halved, for example 300 to 150. The result is clamped to 1..99999.
        if (isBlock && !isHeal && !isEffect)
        {
            hit_damage = dmg;
            int damageWhenBlock = buff_controller.CheckConditionWhenDefend(dmg);
            if (damageWhenBlock == dmg)
            {
                hit_damage = (int)(dmg * 0.5f);
            }
            else
            {
                hit_damage = damageWhenBlock;
            }
            if (hit_damage < 1)
            {
                hit_damage = 1;
            }
            else if (hit_damage > 99999)
            {
                hit_damage = 99999;
            }
            Instantiate(Player.Block_Effect, new Vector3(transform.position.x - 1, transform.position.y + 1, transform.position.z), Quaternion.identity);
            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.BLOCK_SUCCESS);
            iTween.ShakePosition(gameObject, new Vector3(0.1f, 0, 0), 0.1f);
            Damage_Num tempDamageText = SetTextDamagePosition();
            tempDamageText.SetDamage(hit_damage, 0, false, true);
        }
        else
        {
            hit_damage = dmg;

            if (!isEffect && !isHeal)
            {
                // Only direct hits pass through the buff hit check, which uses the player's
                // current attack id.
                hit_damage = buff_controller.CheckConditionWhenHit(hit_damage, Player.currentAttackID, false, this);
            }
            // This return value from CheckConditionWhenHit ends processing with no HP change, no
            // number shown and no death check.
            if (hit_damage == -9999)
            {
                return;
            }
            // Heals skip the floor of 1. Because SetHP subtracts, a heal must be negative to raise
            // HP.
            if (hit_damage < 1 && !isHeal)
            {
                hit_damage = 1;
            }
            else if (hit_damage > 99999)
            {
                hit_damage = 99999;
            }

            Damage_Num tempDamageText = SetTextDamagePosition();
            // Immune states: elora while others remain or she is transforming, queen candy
            // likewise except for heals, doble while transforming, and kallikantzaros in form 0. A
            // 0 is shown, and the player's per-monster damage slot is marked -1.
            if ((Monster_name.ToLower() == "elora" && (Player.remainingMonsters > 1 || isChangingForm)) ||
                (Monster_name.ToLower() == "queen candy" && ((Player.remainingMonsters > 1 || isChangingForm)&&!isHeal)) ||
                (Monster_name.ToLower() == "doble" && isChangingForm) ||
                 (Monster_name.ToLower() == "kallikantzaros" && monster_form == 0))
            {
                tempDamageText.SetDamage(0, 0, false, false);
                hit_damage = 0;
                Player.currentDamageAllMonster[number - 1] = -1;
            }
            else
            {
                if (Monster_name.ToLower() == "roc")
                {
                    // In roc's form 2, every hit does exactly 1 damage and counts toward
                    // RocChangeForm's exit threshold.
                    if (monster_form == 2)
                    {
                        hit_damage = 1;
                        change_form_count ++;
                    }
                    else if (isChangingForm)
                    {
                        tempDamageText.SetDamage(0, 0, false, false);
                        hit_damage = 0;
                        Player.currentDamageAllMonster[number - 1] = -1;

                    }
                }
                else if (Monster_name.ToLower() == "belphegor")
                {
                    // The raw 9999 value is restored after the buff check so that SetHP's
                    // belphegor rule can match it.
                    if (dmg == 9999)
                    {
                        hit_damage = 9999;
                    }
                }

                if (isElement)
                {
                    tempDamageText.SetDamage(hit_damage, Player.winElement[number - 1], Player.isCritical, false);
                }
                else if (isEffect || isHeal)
                {
                    tempDamageText.SetDamage(hit_damage, 0, false, false);
                }
                else
                {
                    tempDamageText.SetDamage(hit_damage, 0, Player.isCritical, false);
                }
            }
        }
        // HP is applied before any animation or death logic, so the checks below see the new
        // value.
        SetHP(hit_damage);

        // ANIMATION PLAY ON MONSTER SUFFERING
        if (current_hitpoint > 0 && !attacked && !isAttacking && !isBlock)
        {
            if ((Monster_name.ToLower() == "elora" && (monster_form == 0 || isChangingForm)) ||
                (Monster_name.ToLower() == "roc" && (monster_form == 2 || isChangingForm)) ||
                (Monster_name.ToLower() == "doble" && isChangingForm) ||
                (Monster_name.ToLower() == "queen candy" && hit_damage == 0))
            {
            }
            else if (!isHeal && !isChangingForm)
            {
                SelectActionMode(2, 0, "Hit");
                SetCharacterIdelAnimation();
            }
        }
        else if (current_hitpoint <= 0)
        {
            // Death: analytics are recorded and all animations stop before the death branch is
            // chosen.
            Analytic_Controller.KillMonster(Monster_name);
            SelectActionMode(5, 0, string.Empty);
            // Servant troll turns into a doll instead of dying. The early return also skips bonus
            // spheres, form checks and the guild boss score.
            if (Monster_name.ToLower() == "servant troll")
            {
                Debug.Log("Troll Dead");
                StartCoroutine(CurseTroll());
                return;
            }
            else
            {
                SelectActionMode(2, 0.2f, "Die");
                buff_controller.ClearBuffAfterEndBattle();
                // HP is clamped to 0 here because SetHP can leave it negative.
                current_hitpoint = 0;
                {
                    isDead = true;
                    if (Monster_name.ToLower() == "fire seed" || Monster_name.ToLower() == "ice seed")
                    {
                        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "easetype", iTween.EaseType.easeInCubic, "delay", 0, "time", 0.8f));
                    }
                    else if (Monster_name.ToLower() == "bruno")
                    {
                        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.BRUNO_DIE);
                    }
                    else if (Monster_name.ToLower() == "doble")
                    {
                        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DOBLE_DIE);
                    }
                    else if (Monster_name.ToLower() == "bloodsnout")
                    {
                        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.BLOODSNOUT_DIE);
                    }
                    else if (Monster_name.ToLower() == "kallikantzaros")
                    {
                        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.KALI_DIE);
                    }
                    // Non-PvP monsters, except the listed names, show a soul effect after 2
                    // seconds and sink 8 units, starting after a 3 second delay.
                    if (!isPvPEnemy)
                    {
                        if (Monster_name == "Lord Lucius")
                        {
                            monsterAnimation.CrossFadeQueued("Idle", 0.5f);
                        }
                        else if (Monster_name != "Candy" && Monster_name != "Muffles" && Monster_name != "Djinn" && Monster_name != "Queen Candy")
                        {
                            StartCoroutine("DeadParticle");
                            iTween.MoveBy(gameObject, iTween.Hash("y", -8, "easetype", "linear", "delay", 3, "time", 3));
                        }
                    }

                    // The player's monster count drives retargeting here and the immunity and
                    // summon rules elsewhere.
                    Player.remainingMonsters -= 1;

                    // Set Exp and Gold earned
                    Player.exp_earned += exp;
                    Player.job_exp_earned += job_exp;

                    if (dropItem != 0)
                    {
                        // Set Item To Drop
                        string dropResourceName = "ItemDrop";
                        // Client mode, or no mode saved, reads dropItemId. Other modes read the
                        // first entry of dropItemList. An id starting with "7" uses the SphereDrop
                        // prefab instead of ItemDrop.
                        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
                        {
                            if (dropItemId.Substring(0, 1) == "7")
                            {
                                dropResourceName = "SphereDrop";
                            }
                        }
                        else
                        {
                            string itemId = ((com.pelroFen.chaosSphere.common.networkObject.ItemAmount)dropItemList[0]).getItemId().ToString();
                            if (itemId.Substring(0, 1) == "7")
                            {
                                dropResourceName = "SphereDrop";
                            }
                        }

                        // Object To Be Drop
                        GameObject drop = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/" + dropResourceName, typeof(GameObject)), new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
                        // The drop is tossed upward, then tweened after 2 seconds to a fixed point
                        // and destroyed at 2.77 seconds, shortly after that 0.75 second tween
                        // ends.
                        drop.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-100, -200), 600, 0));
                        iTween.MoveTo(drop, iTween.Hash("position", new Vector3(-4, 0, -13), "time", 0.75f, "delay", 2, "easetype", iTween.EaseType.easeInQuad));
                        Destroy(drop, 2.77f);
                    }

                    // Set target monster when select target remain 
                    if (Player.remainingMonsters > 0)
                    {
                        Player.selectMon = Player.selectMon + 1;
                        Player.CheckSelectMonster();
                    }
                }
            }
        }
        // Bonus spheres require more than 1 damage. Hits clamped to 1, roc form-2 hits and immune
        // zeros never produce them.
        if (hit_damage > 1 && isDrop)
        {
            BonusSphereDrop();
        }
        // Form thresholds are checked only for survivors. Queen candy also receives the final
        // damage, so that any positive hit breaks her shield.
        if (!isDead)
        {
            if (Monster_name.ToLower() == "elora")
            {
                EloraChangeForm();
            }
            else if (Monster_name.ToLower() == "roc")
            {
                RocChangeForm();
            }
            else if (Monster_name.ToLower() == "doble")
            {
                DobleChangeForm();
            }
            else if (Monster_name.ToLower() == "queen candy")
            {
                QueenCandyChangeForm(hit_damage);
            }
        }
        else
        {
            if (Monster_name.ToLower() == "kallikantzaros")
            {
                StartCoroutine(KallikantzarosAfterDead());
            }
        }

        // Add Score to Guild Boss
        if (Player.character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "guildboss")
        {
            GuildBoss_Controller.instance.AddScore(hit_damage, false);
        }
        // Cleared after each hit, as RandomAttack also does.
        ownDamageHitPoint = 0;
    }

    /// <summary>
    /// The damage amount comes from the player's per-monster damage array, at slot number - 1.
    /// </summary>
    public void getHit(float time, bool isDrop = true)
    {
        GetDamage(isDrop, Player.currentDamageAllMonster[number - 1], false, false, true);
    }

    public void getHitWithDmg(int dmg, bool isDrop)
    {
        GetDamage(isDrop, dmg, false, false, true);
    }

    /// <summary>
    /// Effect damage skips the block path and the buff hit check, and never drops spheres.
    /// </summary>
    public void getHitFromEffect(int dmg)
    {
        GetDamage(false, dmg, true, false, false);
    }

    public void getMultiHit(float time, float period)
    {
        GetDamage(false, Player.currentDamageAllMonster[number - 1], false, false, true);
    }
    /// <summary>
    /// Routed as a heal: no floor of 1, no hit reaction, and the sign convention of SetHP applies.
    /// </summary>
    public void getHealEffect(int dmg)
    {
        GetDamage(false, dmg, false, true, false);
    }

    /// <summary>
    /// Each loop runs once per whole unit below the float count, for example 3 tries for 2.5, and
    /// each try succeeds when a 0..99 roll is below the chance. IsFirst is true only for the first
    /// sphere that actually spawns.
    /// </summary>
    private void BonusSphereDrop()
    {
        bool IsFirstHeart = true;
        for (int i = 0; i < plusPercentHeartSphereNumber; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < plusPercentHeartSphereChance)
            {
                GameObject ball = resourcePoolManager.GetEffectAssetFromPool("Battle", "HealthSphere", Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                Sphere_Bonus tempBonus = GameInstantiateUtility.CreateBonusSphere(ball, "Health", transform.position, i, size); 
                StartCoroutine(tempBonus.MoveToPlayer(Player, IsFirstHeart));
                IsFirstHeart = false;
            }
        }
        bool IsFirstMana = true;
        for (int i = 0; i < plusPercentManaSphereNumber; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < plusPercentManaSphereChance)
            {
                GameObject ball = resourcePoolManager.GetEffectAssetFromPool("Battle", "ManaSphere", Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                Sphere_Bonus tempBonus = GameInstantiateUtility.CreateBonusSphere(ball, "Mana", transform.position, i, size);
                StartCoroutine(tempBonus.MoveToPlayer(Player, IsFirstMana));
                IsFirstMana = false;
            }
        }
    }

    /// <summary>
    /// animateType selects the Animation call: 0 Play, 1 PlayQueued, 2 CrossFade over time, 3
    /// CrossFadeQueued, 4 Stop the named clip, 5 Stop everything.
    /// </summary>
    public void SelectActionMode(int animateType, float time, String actionType)
    {
        // A dead monster accepts only "Die" or a full stop, so late callbacks cannot revive its
        // pose.
        if (isDead && actionType != "Die" && animateType != 5) { return; }
        if (monsterAnimation == null)
        {
            monsterAnimation = GetComponent<Animation>();
        }
        string animateSelect = actionType;
        // Elora clips carry the form as a suffix, so "Idle" in form 0 becomes "Idle0". Death
        // always uses "Die1", and the two leaf clips are already named in full.
        if (Monster_name.ToLower() == "elora")
        {
            if (actionType == "Die")
            {
                animateSelect = animateSelect + "1";
            }
            else if (actionType != "OpenLeaf0" && actionType != "CloseLeaf1")
            {
                animateSelect = animateSelect + monster_form;
            }
        }
        else if (Monster_name.ToLower() == "roc")
        {
            // Every roc clip, including "Die", gets the current form appended.
            animateSelect = animateSelect + monster_form;
        }

        if (animateType == 0)
        {
            monsterAnimation.Play(animateSelect);
        }
        else if (animateType == 1)
        {
            monsterAnimation.PlayQueued(animateSelect);
        }
        else if (animateType == 2)
        {
            monsterAnimation.CrossFade(animateSelect, time);
        }
        else if (animateType == 3)
        {
            monsterAnimation.CrossFadeQueued(animateSelect, time);
        }
        else if (animateType == 4)
        {
            monsterAnimation.Stop(animateSelect);
        }
        else if (animateType == 5)
        {
            monsterAnimation.Stop();
        }
    }

    /// <summary>
    /// Reversing sets speed -1 and starts the clip at its end, so it plays backward. The forward
    /// case restores normal playback from the start.
    /// </summary>
    public void ReverseAnimation(bool isReverse, string animationName)
    {
        if (monsterAnimation == null)
        {
            monsterAnimation = GetComponent<Animation>();
        }
        if (isReverse)
        {
            monsterAnimation[animationName].speed = -1;
            monsterAnimation[animationName].time = monsterAnimation[animationName].length;
        }
        else
        {
            monsterAnimation[animationName].speed = 1;
            monsterAnimation[animationName].time = 0;
        }
    }


    /// <summary>
    /// Returns 0 for a missing clip, so waits based on it end at once instead of failing.
    /// </summary>
    public float GetAnimationTime(string animationName, Animation currentAnimation)
    {
        if (currentAnimation[animationName] != null)
        {
            return currentAnimation[animationName].length;
        }

        return 0;
    }

    public bool CheckPlayAnimation(String actionType)
    {
        return monsterAnimation.IsPlaying(actionType);
    }

    /// <summary>
    /// Wounded PvP opponents idle in "Danger" instead of "Idle". The pose is cross-faded at once
    /// unless an attack or hit clip is active, in which case it is queued.
    /// </summary>
    public void SetCharacterIdelAnimation()
    {
        if (CheckStandAnimation() && isPvPEnemy)
        {
            if (!attacked && !monsterAnimation.IsPlaying("Hit") && !monsterAnimation.IsPlaying("Hit1") && !monsterAnimation.IsPlaying("Hit2"))
            {
                SelectActionMode(2, 0.1f, "Danger");
            }
            else
            {
                SelectActionMode(3, 0.1f, "Danger");
            }
        }
        else
        {
            if (!attacked && !monsterAnimation.IsPlaying("Hit") && !monsterAnimation.IsPlaying("Hit1") && !monsterAnimation.IsPlaying("Hit2"))
            {
                SelectActionMode(2, 0.1f, "Idle");
            }
            else
            {
                SelectActionMode(3, 0.1f, "Idle");
            }
        }
    }

    /// <summary>
    /// Wounded means HP at or below 30 percent, truncated (300 for 1000 max HP), or at least one
    /// bad condition on the buff controller.
    /// </summary>
    public bool CheckStandAnimation()
    {
        bool isWounded = false;
        if (current_hitpoint <= (int)(Hit_point * 0.3f) || buff_controller.countBadCondition > 0)
        {
            isWounded = true;
        }
        return isWounded;
    }


    /// <summary>
    /// Spawns the monster group named by the skill whose _code_type is "buff_call". List.Find
    /// returns null when no such skill exists. isCalling is cleared even when the monster died
    /// before summoning.
    /// </summary>
    public IEnumerator CallNewMonster()
    {
        if (!isDead)
        {
            if (genMon == null)
            {
                genMon = GameObject.Find("Main Camera").GetComponent<GenMonster>();
            }
            GameObject effectParticle = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Tower_Monster_spawn", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effectParticle.transform.position = new Vector3(0, 0, -13);
            yield return new WaitForSeconds(0.1f);
            string monstergroupId = monster_property._skillList.Find(x => x._code_type.Equals("buff_call"))._code;
            yield return StartCoroutine(genMon.GenerateSpecificMonster(monstergroupId));
        }
        isCalling = false;
    }

    public void ClearAllBuff()
    {
        buff_controller.ClearBuffAfterRevive();
    }
    /// <summary>
    /// Plays each boss's transformation and restores the attack cycle afterward. Apart from queen
    /// candy, every call also ends with monster_form set to form and attacked cleared after 0.1
    /// seconds.
    /// </summary>
    public IEnumerator ChangeMonsterForm(int form)
    {
        if (Monster_name.ToLower() == "elora")
        {
            string SelectAnimate = "OpenLeaf0";
            // Form 0 closes the leaves and any other form opens them. The wait uses the clip
            // length, so monster_form changes only after the animation ends.
            if (form == 0)
            {
                SelectAnimate = "CloseLeaf1";
            }
            SelectActionMode(2, 0f, SelectAnimate);
            yield return new WaitForSeconds(GetAnimationTime(SelectAnimate, monsterAnimation));
            monster_form = form;
            SelectActionMode(1, 0f, "Idle");
            RandomAttack();
            Attack_Timer = 0;
            attacked = false;
            Debug.Log("Change");
            isChangingForm = false;
        }
        else if (Monster_name.ToLower() == "roc")
        {
            string SelectAnimate = "Fly";
            if (form == 0)
            {
                SelectAnimate = "Stand";
            }
            else if (form == 1)
            {
                SelectAnimate = "Fall";
            }
            SelectActionMode(2, 0f, SelectAnimate);
            // The clip played is the target-form name with the current form appended. For example,
            // going from 0 to 2 plays "Fly0" and waits for the length of "Fly0".
            yield return new WaitForSeconds(GetAnimationTime(SelectAnimate + monster_form, monsterAnimation));
            monster_form = form;
            SelectActionMode(1, 0f, "Idle");
            attacked = false;
            // Only the grounded form 0 lets Update run the attack cycle again. Forms 1 and 2 keep
            // whatever setting RocChangeForm left.
            if (monster_form == 0)
            {
                canActtack_Manual = true;
            }
            RandomAttack();
            isChangingForm = false;
        }
        else if (Monster_name.ToLower() == "doble")
        {
            Monster_DobleEvo dobelEvo = GetComponent<Monster_DobleEvo>();
            String SelectAnimate = "Idle";
            SelectActionMode(2, 0f, SelectAnimate);
            iTween.ColorTo(this.gameObject, iTween.Hash("color", new Color(30, 30, 30, 1), "time", 2, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(2.1f);
            dobelEvo.Start_Evolve(form);
            // Doble grows with each form change, for example to scale 15 when change_form_number
            // is 2.
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(13 + change_form_number, 13 + change_form_number, 13 + change_form_number), "time", 3, "easetype", iTween.EaseType.linear));
            iTween.ColorTo(this.gameObject, iTween.Hash("color", new Color(1, 1, 1, 1), "time", 3, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(3);
            SelectActionMode(1, 0f, "Idle");
            // Uses attack index form + 2 and then switches the element to match the new form.
            damage = damage_controller.Calculate_Monster_Damage(form + 2, this);
            DobleChangeElement(form);
            RandomAttack();
            attacked = false;
            canActtack_Manual = true;
            isChangingForm = false;
        }
        else if (Monster_name.ToLower() == "baraku")
        {
            string SelectAnimate = "Idle";
            SelectActionMode(2, 0f, SelectAnimate);
            iTween.ColorTo(this.gameObject, iTween.Hash("color", new Color(30, 30, 30, 1), "time", 2, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(2.1f);
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(19, 19, 19), "time", 3, "easetype", iTween.EaseType.linear));
            iTween.ColorTo(this.gameObject, iTween.Hash("color", new Color(1, 1, 1, 1), "time", 3, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(3);
            SelectActionMode(1, 0f, "Idle");
            damage = damage_controller.Calculate_Monster_Damage(attack_random, this);
            RandomAttack();
            attacked = false;
            canActtack_Manual = true;
            isChangingForm = false;
            // Each baraku transformation also advances the guild boss round.
            GuildBoss_Controller.instance.ChangeRound();
        }
        if (Monster_name.ToLower() == "queen candy")
        {
            string SelectAnimate = "ComeBack";
            // The shield comes back, and after the ComeBack clip QueenCandyCallMonster summons
            // help and re-enables attacking.
            QueenCandyCreateShieldEffect();
            SelectActionMode(2, 0f, SelectAnimate);
            yield return new WaitForSeconds(GetAnimationTime(SelectAnimate, monsterAnimation));
            SelectActionMode(1, 0f, "Idle");
            StartCoroutine(QueenCandyCallMonster());

        }
        else
        {
            monster_form = form;
            yield return new WaitForSeconds(0.1f);
            attacked = false;
        }
    }

    /// <summary>
    /// Runs only in form 1. Each of the 70, 40 and 10 percent thresholds fires once. With 1000 max
    /// HP, dropping to 650 triggers the first change, and the next needs HP below 400.
    /// </summary>
    void EloraChangeForm()
    {
        if (monster_form == 1)
        {
            if (current_hitpoint > 0)
            {
                if (!isChangingForm &&
                    ((current_hitpoint < 0.7 * Hit_point && change_form_number < 1) ||
                    (current_hitpoint < 0.4 * Hit_point && change_form_number < 2) ||
                    (current_hitpoint < 0.1 * Hit_point && change_form_number < 3)))
                {
                    isChangingForm = true;
                    canActtack_Manual = false;
                    attacked = true;
                    Attack_Timer = 0;
                    // The large cooldown, together with manual attacks off, keeps Elora idle until
                    // EloraCountSeed reverses the change.
                    Attack_Cooldown = 100;
                    if (currentMonsterChangeForm != null)
                    {
                        StopCoroutine(currentMonsterChangeForm);
                        currentMonsterChangeForm = null;
                    }
                    // A running change is stopped first, so only one form coroutine controls the
                    // animation.
                    currentMonsterChangeForm = ChangeMonsterForm(0);
                    StartCoroutine(currentMonsterChangeForm);
                    change_form_number ++;
                    StartCoroutine(CreateSeedEffect());
                    StartCoroutine(CallNewMonster());
                }
            }
        }
    }

    /// <summary>
    /// Each call counts one event. On the second, Elora returns to form 1 and the counter restarts.
    /// </summary>
    public void EloraCountSeed()
    {
        change_form_count++;
        if (change_form_count == 2)
        {
            isChangingForm = true;
            canActtack_Manual = true;
            attacked = true;
            if (currentMonsterChangeForm != null)
            {
                StopCoroutine(currentMonsterChangeForm);
                currentMonsterChangeForm = null;
            }
            currentMonsterChangeForm = ChangeMonsterForm(1);
            StartCoroutine(currentMonsterChangeForm);
            change_form_count = 0;
        }
    }

    /// <summary>
    /// Spawns the two seed summon effects at fixed world positions after a short delay.
    /// </summary>
    public IEnumerator CreateSeedEffect()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject FireCreate = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/seed_fire_summon", typeof(GameObject)));
        FireCreate.transform.position = new Vector3(2.6f, 4.73f, -9.5f);

        GameObject IceCreate = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/seed_ice_summon", typeof(GameObject)));
        IceCreate.transform.position = new Vector3(2.6f, 4.73f, -17);
    }

    /// <summary>
    /// A rolled "buff_call" falls back to attack 0 while other monsters are alive or a summon is
    /// still running.
    /// </summary>
    void BloodsnoutSelectAttack()
    {
        if (Player == null)
        {
            Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
        }
        if (Attack_type[attack_random] == "buff_call")
        {
            if (Player.remainingMonsters > 1 || isCalling)
            {
                attack_random = 0;
            }
        }
    }
    IEnumerator BloodsnoutCallMonster()
    {
        yield return StartCoroutine(CallNewMonster());
        // The summoned monsters are expected under the names Monster2 and Monster3. They get a
        // spawn clip and a fixed scale.
        Monster_Action wolf1 = GameObject.Find("Monster2").GetComponent<Monster_Action>();
        Monster_Action wolf2 = GameObject.Find("Monster3").GetComponent<Monster_Action>();
        wolf1.SelectActionMode(0, 0f, "Spawn");
        wolf1.SelectActionMode(3, 0.1f, "Idle");
        wolf2.SelectActionMode(0, 0f, "Spawn");
        wolf2.SelectActionMode(3, 0.1f, "Idle");
        wolf1.transform.localScale = new Vector3(25f, 25f, 25f);
        wolf2.transform.localScale = new Vector3(25f, 25f, 25f);
    }
    /// <summary>
    /// Form 0 triggers at 75, 50 and 25 percent HP and moves to form 2 with a camera move. Form 1
    /// returns to 0 on any surviving hit. Form 2 falls to form 1 after a number of 1-damage hits.
    /// </summary>
    void RocChangeForm()
    {
        if (monster_form == 0)
        {
            if (current_hitpoint > 0)
            {
                if ((current_hitpoint < 0.75 * Hit_point && change_form_number < 1) ||
                    (current_hitpoint < 0.5 * Hit_point && change_form_number < 2) ||
                    (current_hitpoint < 0.25 * Hit_point && change_form_number < 3))
                {
                    isChangingForm = true;
                    attacked = true;
                    Attack_Timer = 0;
                    StartCoroutine(RocChangeFormEffect(monster_form));
                    StartCoroutine(ChangeMonsterForm(2));
                    change_form_number ++;
                    change_form_count = 0;
                    // The new camera pose is recorded on Character_Attack and also tweened over 1
                    // second.
                    characterAttack.changeCamRotation(new Vector3(-9.00f, 57.37f, 6.050f));
                    characterAttack.changeCamPosition(new Vector3(-7.00f, 1.40f, -18.00f));
                    iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(-9.00f, 57.37f, 6.050f), "time", (float)1, "easetype", iTween.EaseType.easeInOutQuart));
                    iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-7.00f, 1.40f, -18.00f), "time", (float)1, "easetype", iTween.EaseType.easeInOutQuart));
                }
            }
        }
        else if (monster_form == 1)
        {
            isChangingForm = true;
            attacked = true;
            Attack_Timer = 0;
            StartCoroutine(RocChangeFormEffect(monster_form));
            StartCoroutine(ChangeMonsterForm(0));
        }
        else if (monster_form == 2)
        {
            // The number of hits needed grows with each use: 10 + 3 × change_form_number, for
            // example 13 after the first change.
            if (change_form_count >= (10 + (change_form_number * 3)))
            {
                isChangingForm = true;
                attacked = true;
                canActtack_Manual = false;
                Attack_Timer = 0;
                StartCoroutine(RocChangeFormEffect(monster_form));
                StartCoroutine(ChangeMonsterForm(1));
                characterAttack.changeCamRotation(new Vector3(4.790f, 57.37f, 6.050f));
                characterAttack.changeCamPosition(new Vector3(-6.57f, 2.18f, -17.61f));
                iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(4.790f, 57.37f, 6.050f), "time", (float)1, "easetype", iTween.EaseType.easeInOutQuart));
                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-6.57f, 2.18f, -17.61f), "time", (float)1, "easetype", iTween.EaseType.easeInOutQuart));
            }
        }
    }

    /// <summary>
    /// In forms 1 and 2, every attack except the basic one is shifted two slots. For example, a
    /// rolled 1 becomes 3, so the arrays must be long enough.
    /// </summary>
    void RocSelectAttack()
    {
        if (monster_form > 0 && attack_random > 0)
        {
            attack_random += 2;
        }
    }

    /// <summary>
    /// Only waits 0.1 seconds.
    /// </summary>
    IEnumerator RocChangeFormEffect(int form)
    {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Fires at 80, 50 and 25 percent HP with a random form from 1 to 4, since the int Random.Range
    /// excludes 5.
    /// </summary>
    void DobleChangeForm()
    {
        if (!isChangingForm)
        {
            if ((current_hitpoint < 0.8f * Hit_point && change_form_number < 1) ||
                    (current_hitpoint < 0.5f * Hit_point && change_form_number < 2) ||
                    (current_hitpoint < 0.25f * Hit_point && change_form_number < 3))
            {
                canActtack_Manual = false;
                attacked = true;
                isChangingForm = true;
                monster_form = UnityEngine.Random.Range(1, 5);
                StartCoroutine(ChangeMonsterForm(monster_form));
                // The counter jumps to the deepest threshold crossed. A single hit from 90 to 20
                // percent sets it to 3, so no further changes follow.
                if (current_hitpoint < 0.25f * Hit_point)
                {
                    change_form_number = 3;
                }
                else if (current_hitpoint < 0.5f * Hit_point)
                {
                    change_form_number = 2;
                }
                else if (current_hitpoint < 0.8f * Hit_point)
                {
                    change_form_number = 1;
                }
                StartCoroutine(DobleChangeFormEffect(monster_form));
            }
        }
    }

    /// <summary>
    /// Forms 1 to 4 map to fire, water, earth and wind. Any other value gives light. The HP bar
    /// icon is updated to match.
    /// </summary>
    void DobleChangeElement(int form)
    {
        string currentElement = "light";
        if (form == 1)
        {
            currentElement = "fire";
        }
        else if (form == 2)
        {
            currentElement = "water";
        }
        else if (form == 3)
        {
            currentElement = "earth";
        }
        else if (form == 4)
        {
            currentElement = "wind";
        }

        element = currentElement;
        SetHPBarStat.SetElement("Button_" + element.ToLower());
    }

    /// <summary>
    /// Only waits 0.1 seconds.
    /// </summary>
    IEnumerator DobleChangeFormEffect(int form)
    {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// In form 0, attack 4 is re-rolled. In form 1, every pick, including re-rolls, increments the
    /// counter. Attack 3 is always re-rolled, and attack 4 is accepted only after more than 3
    /// picks, at which point it starts the comeback.
    /// </summary>
    void KallikantzarosSelectAttack()
    {
        if (monster_form == 0)
        {
            if (attack_random == 4)
            {
                RandomAttack();
            }
        }
        else
        {
            change_form_count ++;
            if (attack_random == 3)
            {
                RandomAttack();
            }
            else if (attack_random == 4)
            {
                if (change_form_count <= 3)
                {
                    RandomAttack();
                }
                else
                {
                    // attack_random stays 4, but with manual attacks off Update never resolves it.
                    canActtack_Manual = false;
                    StartCoroutine(KallikantzarosComeback(true));

                }
            }
        }
    }
    /// <summary>
    /// Started from CurseTroll when only one monster is left. It clears buffs, detaches from the
    /// cart after its "Down" clip, stands up at a fixed spot and resumes attacking in form 1.
    /// </summary>
    public IEnumerator KallikantzarosFall()
    {
        yield return new WaitForSeconds(0.1f);
        ClearAllBuff();
        monster_form = 1;
        change_form_count = 0;
        canActtack_Manual = false;
        subMonsterAnimation.Play("Down");
        yield return new WaitForSeconds(GetAnimationTime("Down", subMonsterAnimation));
        transform.parent = null;
        iTween.MoveTo(gameObject, iTween.Hash("x", 2.5f, "y", 0, "time", 0.5f));
        yield return new WaitForSeconds(0.5f);
        // Only the yaw is kept, so the monster stands upright after leaving the cart.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        original_position = transform.position;
        SelectActionMode(2, 0.1f, "StandUp");
        SelectActionMode(3, 0.1f, "Idle");
        yield return new WaitForSeconds(1f);
        RandomAttack();
        canActtack_Manual = true;
    }

    /// <summary>
    /// Setting form 0 first makes GetDamage treat the monster as immune straight away. With
    /// withCall, it revives the trolls before re-shielding.
    /// </summary>
    public IEnumerator KallikantzarosComeback(bool withCall)
    {
        monster_form = 0;
        canActtack_Manual = false;
        if (withCall)
        {
            yield return new WaitForSeconds(5f);
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_RESURRECTION);
            SelectActionMode(2, 0.1f, "ComeBack");
            GameObject effectstaff = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Resurect_Weapon", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effectstaff.transform.parent = gameObject.transform.Find("Kalli02_Weapon_Jt/Particle_Mark").transform;
            effectstaff.transform.localPosition = new Vector3(0f, 0f, 0f);
            yield return new WaitForSeconds(0.2f);
            GameObject effectrevive1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Resurect_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effectrevive1.transform.position = GameObject.Find("Monster3").transform.position;
            GameObject effectrevive2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Resurect_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effectrevive2.transform.position = GameObject.Find("Monster2").transform.position;
            yield return new WaitForSeconds(0.6f);
            // The doll names come from CurseTroll, which appends each troll's number.
            Destroy(GameObject.Find("Troll Doll2"));
            Destroy(GameObject.Find("Troll Doll3"));
            damage_controller.Calculate_Monster_Damage(4, this);
            yield return new WaitForSeconds(0.2f);
            // Waits until the player's monster count is back to exactly 3 before the revived
            // trolls animate.
            yield return new WaitUntil(() => Player.remainingMonsters == 3);
            Animation troll1 = GameObject.Find("Monster2").GetComponent<Animation>();
            Animation troll2 = GameObject.Find("Monster3").GetComponent<Animation>();
            troll1.CrossFade("Up");
            troll1.PlayQueued("Idle");
            troll2.CrossFade("Up"); 
            troll2.PlayQueued("Idle");
            subMonsterAnimation.CrossFade("Up");
            yield return new WaitForSeconds(0.1f);
            troll1.transform.localScale = new Vector3(18f, 18f, 18f);
            // The negative x scale mirrors the second troll.
            troll2.transform.localScale = new Vector3(-18f, 18f, 18f);
            yield return new WaitForSeconds(GetAnimationTime("Down", subMonsterAnimation) - 0.2f);
            iTween.MoveTo(gameObject, iTween.Hash("y", 9, "time", 0.5f));
            yield return new WaitForSeconds(0.55f);
            KallikantzarosParentToCart();
        }
        // Shield phase: runs attack index 5, then attaches shield effects to Monster3 and Monster2
        // before resuming the cycle.
        SelectActionMode(2, 0.1f, "Shield");
        SelectActionMode(1, 0f, "Idle");
        damage_controller.Calculate_Monster_Damage(5, this);
        GameObject effect1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Shield_Weapon", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        effect1.transform.parent = gameObject.transform.Find("Kalli02_Weapon_Jt/Particle_Mark").transform;
        effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
        yield return new WaitForSeconds(0.75f);
        GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Shield_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        effect2.transform.parent = GameObject.Find("Monster3").transform;
        effect2.transform.localPosition = new Vector3(0f, 0f, 0f);
        yield return new WaitForSeconds(1f);
        GameObject effect3 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Shield_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        effect3.transform.parent = GameObject.Find("Monster2").transform;
        effect3.transform.localPosition = new Vector3(0f, 0f, 0f);
        canActtack_Manual = true;
        RandomAttack();
    }

    /// <summary>
    /// Parents the monster to the cart's stand joint and refreshes both saved positions, so that
    /// skill sequences return it to the cart.
    /// </summary>
    public void KallikantzarosParentToCart()
    {
        transform.parent = subMonsterAnimation.transform.Find("Root_Jt/Stand_Jt");
        transform.localPosition = new Vector3(0, 0, 0.08f);
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        original_position = transform.position;
        startPosition = transform.position;
    }

    /// <summary>
    /// Servant troll's death path. It is counted as dead and retargeted like a normal death, then
    /// replaced by a "Troll Doll" object loaded from an asset bundle and moved far off-screen.
    /// </summary>
    public IEnumerator CurseTroll()
    {
        if (gameInstantiateUtility == null)
        {
            gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
        }
        buff_controller.ClearBuffAfterEndBattle();
        current_hitpoint = 0;

        SelectActionMode(5, 0f, string.Empty);
        isDead = true;
        Player.remainingMonsters -= 1;
        if (Player.remainingMonsters > 0)
        {
            Player.selectMon = Player.selectMon + 1;
            Player.CheckSelectMonster();
        }
        yield return new WaitForSeconds(0.2f);
        GameObject dollObj = null;
        yield return StartCoroutine(gameInstantiateUtility.CreateMonsterFromAssetBundle(
            "Troll Doll",
            (dollObjReturn) => {
                // The loader returns the object through this callback, so dollObj is set only
                // after the inner coroutine has finished.
                dollObj = dollObjReturn;
            })
        );
        Animation doll = dollObj.GetComponent<Animation>();
        // The suffix is this troll's number, for example "Troll Doll2", which
        // KallikantzarosComeback later destroys by name.
        doll.gameObject.name = "Troll Doll" + number;
        doll.transform.position = this.transform.position;
        doll.transform.localEulerAngles = this.transform.localEulerAngles;
        doll.Play("Down");
        this.transform.position = new Vector3(1000, 1000, 1000);
        

        // When this doll leaves only one monster standing, the player's current monster is made to
        // fall after one second.
        if (Player.remainingMonsters == 1)
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_COLLAPSE);
            yield return new WaitForSeconds(1f);
            StartCoroutine(Player.Monster.KallikantzarosFall());
        }
    }

    /// <summary>
    /// After 8 seconds, moves the dolls, both trolls and the cart far off-screen. It expects
    /// Monster2, Monster3 and the cart to still exist.
    /// </summary>
    IEnumerator KallikantzarosAfterDead()
    {
        yield return new WaitForSeconds(8f);
        if (GameObject.Find("Troll Doll2") != null) { GameObject.Find("Troll Doll2").transform.position = new Vector3(1000, 1000, 1000); }
        if (GameObject.Find("Troll Doll3") != null) { GameObject.Find("Troll Doll3").transform.position = new Vector3(1000, 1000, 1000); }
        GameObject.Find("Monster2").transform.position = new Vector3(1000, 1000, 1000);
        GameObject.Find("Monster3").transform.position = new Vector3(1000, 1000, 1000);
        GameObject.Find("Kallikantzaros Cart").transform.position = new Vector3(1000, 1000, 1000);
    }

    /// <summary>
    /// Counts picks. The 6th, 7th and 8th are forced to attacks 6, 7 and 8, and the 8th also starts
    /// a form change that resets the count, so the pattern repeats every 8 picks.
    /// </summary>
    void GuildBossSelectAttack()
    {
        change_form_count += 1;
        if (change_form_count == 6)
        {
            attack_random = 6;
        }
        else if (change_form_count == 7)
        {
            attack_random = 7;
        }
        else if (change_form_count == 8)
        {
            attack_random = 8;
            GuildBossChangeForm();
        }
    }

    /// <summary>
    /// Replays the transformation without changing the form number, and increments the round
    /// counter.
    /// </summary>
    void GuildBossChangeForm()
    {
        if (!isChangingForm)
        {
            canActtack_Manual = false;
            attacked = true;
            isChangingForm = true;
            change_form_number += 1;
            change_form_count = 0;
            StartCoroutine(ChangeMonsterForm(monster_form));
        }
    }

    /// <summary>
    /// Forces attack 3 while other monsters are alive.
    /// </summary>
    void QueenCandySelectAttack()
    {
        if (Player == null)
        {
            attack_random = 0;
        }
        else if (Player.remainingMonsters > 1)
        {
            attack_random = 3;
        }
    }
    /// <summary>
    /// Attacking resumes only after the summon coroutine has finished.
    /// </summary>
    IEnumerator QueenCandyCallMonster()
    {
        yield return StartCoroutine(CallNewMonster());
        isChangingForm = false;
        canActtack_Manual = true;
        attacked = false;
        RandomAttack();
    }

    /// <summary>
    /// Any positive hit removes the shield. The 70, 40 and 10 percent thresholds each fire once to
    /// start a transformation into form 0.
    /// </summary>
    void QueenCandyChangeForm(int dmg)
    {
        if (dmg > 0)
        {
            QueenCandyDestroyShieldEffect();
        }
        if (current_hitpoint > 0)
        {
            if (!isChangingForm &&
                ((current_hitpoint < 0.7 * Hit_point && change_form_number < 1) ||
                (current_hitpoint < 0.4 * Hit_point && change_form_number < 2) ||
                (current_hitpoint < 0.1 * Hit_point && change_form_number < 3)))
            {
                isChangingForm = true;
                canActtack_Manual = false;
                attacked = true;
                Attack_Timer = 0;
                change_form_number++;
                StartCoroutine(ChangeMonsterForm(0));
            }
        }
    }

    void QueenCandyCreateShieldEffect()
    {
        Debug.Log("Shield");
        // Stored in extraParticle, the same field SetExtraParticle writes to.
        extraParticle = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Shield_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        extraParticle.transform.parent = gameObject.transform;
        extraParticle.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    void QueenCandyDestroyShieldEffect()
    {
        Debug.Log("Check DES");
        // A destroyed or unassigned Unity object tests false here, so repeated calls are harmless.
        if (extraParticle)
        {
            Debug.Log(" DES");
            Destroy(extraParticle);
        }

    }

    /// <summary>
    /// If the skill list has an entry whose _code is "start", plays the buff effect and runs the
    /// damage calculation with that entry's list index as the attack index.
    /// </summary>
    public IEnumerator UseBuffWhenStartStage()
    {
        int useSkillIndex = monster_property._skillList.FindIndex((x) => x._code.Equals("start"));
        if (useSkillIndex != -1)
        {

            yield return new WaitForSeconds(0.3f);
            GameObject effect3 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/AllElementDefBuff", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect3.transform.parent = transform;
            effect3.transform.localPosition = new Vector3(0, 0, 0);
            yield return new WaitForSeconds(1.0f);
            damage = damage_controller.Calculate_Monster_Damage(useSkillIndex, this);
            yield return new WaitForSeconds(0.7f);
        }
    }

    // For Thief Action

    public IEnumerator DeadlyCropActionDamage(int dmg)
    {
        yield return new WaitForSeconds(0.1f);
        // Applied after 0.1 seconds as plain damage: no drop, and the player's critical flag is
        // shown.
        GetDamage(false, dmg, false, false, false);
    }

    /// <summary>
    /// Counter hit against the player, with an effect placed at the player's position and no
    /// element, type or attack id.
    /// </summary>
    public void DeadlyCounterAction(int dmg)
    {
        StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_SHADOWSTEP02, 0f));
        GameObject hitEffect = resourcePoolManager.GetEffectAssetFromPool("Thief/Combo", "ShadowStep_Attack", Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
        GameObject tempAttack = GameObject.Instantiate(hitEffect);
        tempAttack.transform.localPosition = new Vector3(Player.transform.position.x, 1, Player.transform.position.z);
        Player.getHit(dmg, string.Empty, string.Empty, this, string.Empty, false);
    }

    //For Ranger Action
    public bool DeadlyCropActionEffect(bool isTarget, bool isGroup)
    {
        if (isTarget)
        {

            GameObject tempAttack;
            if (isGroup)
            {
                GameObject hitEffect = resourcePoolManager.GetEffectAssetFromPool("Ranger/Combo", "DeadlyCrop_All", Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                tempAttack = GameObject.Instantiate(hitEffect);
            }
            else
            {
                GameObject hitEffect = resourcePoolManager.GetEffectAssetFromPool("Ranger/Combo", "DeadlyCrop_Target", Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                tempAttack = GameObject.Instantiate(hitEffect);
            }
            tempAttack.transform.position = gameObject.transform.position;
            StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_DEADLYCROP02, 0f));
        }

        // For Check Counter
        bool isFlyed = CheckDeadlyCropAction();
        if (isFlyed)
        {
            // The launch height scales with the monster's x scale, for example 14 units at scale
            // 10. The fall starts after 1.1 seconds.
            iTween.MoveBy(gameObject, iTween.Hash("y", 1.4f * transform.localScale.x, "time", 1, "easetype", iTween.EaseType.easeOutQuint, "space", "world"));
            iTween.MoveBy(gameObject, iTween.Hash("y", -1.4f * transform.localScale.x, "time", 1.5f, "easetype", iTween.EaseType.easeOutBounce, "delay", 1.1f, "space", "world"));
            iTween.RotateBy(gameObject, iTween.Hash("x", 10f, "time", 1.85f, "easetype", iTween.EaseType.easeOutQuad));
        }
        return isFlyed;
    }

    /// <summary>
    /// Only living monsters can be launched. PvP opponents must not be in a combo. Other monsters
    /// must be of type "monster" or "stage_boss" and not in a scripted phase.
    /// </summary>
    bool CheckDeadlyCropAction()
    {
        bool isFlyed = false;
        if (current_hitpoint > 0)
        {
            if (isPvPEnemy)
            {
                if (!isCombo)
                {
                    isFlyed = true;
                }
            }
            else if (monster_property._type == "monster" || monster_property._type == "stage_boss")
            {
                if (canActtack_Manual)
                {
                    isFlyed = true;
                }
            }
        }
        return isFlyed;
    }

    //For All Action
    // Distant From Cam
    float CalculateDistantRatio(GameObject obj)
    {
        // Projectile_Effect sits on the main camera, so these are distances to the camera.
        float camDist = Vector3.Distance(Player.transform.position, Projectile_Effect.transform.position);
        float monsterDist = Vector3.Distance(obj.transform.position, Projectile_Effect.transform.position);

        // Ratio of the player's camera distance to the monster's, clamped to 0.7..1. For example,
        // 10 / 20 = 0.5 becomes 0.7, and a monster nearer than the player gets 1.
        float ratio = camDist / monsterDist;
        if (ratio < 0.7f)
        {
            ratio = 0.7f;
        } else if (ratio > 1f)
        {
            ratio = 1f;
        }
        return ratio;
    }
    /// <summary>
    /// Living monsters are moved far off the battlefield to the skill stage. One target goes to a
    /// fixed point. Type 0 keeps the relative layout, and type 1 swaps the x and z offsets and adds
    /// 12.
    /// </summary>
    public void MoveMonsterToSkillPosition(bool isOneTarget, int type)
    {
        if (current_hitpoint > 0)
        {
            original_position = transform.position;
            if (Monster_name.ToLower() == "kallikantzaros" && monster_form == 0)
            {
                // Unparenting first stops the cart from carrying the monster.
                transform.parent = null;
            }
            if (isOneTarget)
            {
                transform.position = new Vector3(3000, 3000, 18.2f);
            }
            else if (type == 0)
            {
                transform.position = new Vector3(3000 + transform.position.x, 3000 + transform.position.y, 18.2f + transform.position.z);
            }
            else if (type == 1)
            {
                transform.position = new Vector3(3000 + 12 + transform.position.z, 3000 + transform.position.y, 18.2f + transform.position.x);
            }
        }
    }

    public void MoveMonsterBackToOriginalPosition()
    {
        if (current_hitpoint > 0)
        {
            // Normally returns to startPosition. Kallikantzaros returns to the position saved
            // before the move, and is re-attached to the cart in form 0.
            transform.position = startPosition;
            if (Monster_name.ToLower() == "kallikantzaros")
            {
                transform.position = original_position;
                if (monster_form == 0)
                {
                    KallikantzarosParentToCart();
                }
            }
        }
    }

    public void RotateMonsterToSkillCamera(Vector3 newEuler)
    {
        if (current_hitpoint > 0)
        {
            original_eulerAngle = transform.eulerAngles;
            transform.eulerAngles = newEuler;
        }
    }

    public void RotateMonsterBackToOriginalEulerAngle()
    {
        if (current_hitpoint > 0)
        {
            // Restores startRotation, not the angle saved by RotateMonsterToSkillCamera.
            transform.eulerAngles = startRotation;
        }
    }

    private Damage_Num SetTextDamagePosition()
    {
        GameObject damageTxt = Instantiate(DAMAGEPOINT);
        // Numbers on farther monsters are shrunk by the distance ratio, down to 70 percent.
        damageTxt.transform.localScale *= CalculateDistantRatio(gameObject);
        Vector3 screenSpace = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // Screen position is centred and rescaled into UIRoot's fixed layout size. For example, on
        // a 1920×1080 screen with a 1280×720 layout, screen x 1440 becomes 480 and then 320.
        Vector3 temp = new Vector3((float)cameraRoot.manualWidth / (float)Camera.main.pixelWidth, (float)cameraRoot.manualHeight / (float)Camera.main.pixelHeight, 1);
        float pixelWidth = Camera.main.pixelWidth / 2;
        float pixelHeight = Camera.main.pixelHeight / 2;
        screenSpace = new Vector3(screenSpace.x - pixelWidth, screenSpace.y - pixelHeight, screenSpace.z);
        screenSpace = new Vector3(screenSpace.x * temp.x, screenSpace.y * temp.y, screenSpace.z);

        damageTxt.transform.parent = UI_Camera.transform;
        // The jitter uses the int Random.Range overload: x from -15 to 14 and y from 100 to 129.
        damageTxt.transform.localPosition = new Vector3(screenSpace.x + UnityEngine.Random.Range(-15, 15), screenSpace.y + UnityEngine.Random.Range(100, 130), screenSpace.z);
        return damageTxt.GetComponent<Damage_Num>();
    }

    /// <summary>
    /// After 2 seconds, spawns a soul effect sized by the size field: below 6 is small, below 12
    /// medium, otherwise large.
    /// </summary>
    private IEnumerator DeadParticle()
    {
        yield return new WaitForSeconds(2.0f);
        string Size;
        if (size < 6)
        {
            Size = "MDead_S";
        }
        else if (size < 12)
        {
            Size = "MDead_M";
        }
        else
        {
            Size = "MDead_L";
        }
        GameObject DeadSoul;
        DeadSoul = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Battle/" + Size, typeof(GameObject)));
        DeadSoul.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.1f, gameObject.transform.position.z);
    }

    /// <summary>
    /// Creates the HP bar under the UI panel and links it back to this monster, so SetHP can
    /// refresh it.
    /// </summary>
    private void CreateHPBar()
    {
        GameObject hp = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/Monster_Hitpoint", typeof(GameObject)));
        hp.transform.parent = GameObject.Find("UI/Camera/Anchor/Monster_HP_Panel").transform;
        hp.transform.localScale = new Vector3(1, 1, 1);
        SetHPBarStat = (Monster_HP_Small)hp.GetComponent("Monster_HP_Small");
        SetHPBarStat.MonsterStatus = this;
        SetHPBarStat.SetElement("Button_" + element.ToLower());
        SetHPBarStat.SetLevel(Level);
    }

    private void CreateAttackNoti()
    {
        SoundManager.PlaySFX_Exclaimation(Game_Sound_Manager.AudioIndex.EXCLAIMATION);
        GameObject noti = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "Attack_Notification", Game_ResourcePool_Manager.EffectType.characterBattleEffect));
        noti.transform.parent = SetHPBarStat.transform;
        noti.transform.localScale = new Vector3(1, 1, 1);
        // Positioned just left of the HP bar that it is parented to.
        noti.transform.localPosition = new Vector3(-20, 0, 1);
    }

    public void SetExtraParticle(bool _isExtraParticle, GameObject _extraParticle)
    {
        isExtraParticle = _isExtraParticle;
        extraParticle = _extraParticle;
    }

    /// <summary>
    /// Adjusts the player's bonus-sphere values, not this monster's, by the sphere count 1..7.
    /// Other counts pass through unchanged. For example, count 2 with 5, 50, 5, 40 gives 3, 20, 3,
    /// 34.
    /// </summary>
    public void SetBonusSphereValue(int heartNum, int heartChance, int manaNum, int manaChance,int countSphere)
    {
        if (countSphere == 1)
        {
            heartNum += -3;
            heartChance = Mathf.RoundToInt(heartChance * 0.35f);
            manaNum += -3;
            manaChance = Mathf.RoundToInt(manaChance * 0.8f);
        }
        else if (countSphere == 2)
        {
            heartNum += -2;
            heartChance = Mathf.RoundToInt(heartChance * 0.4f);
            manaNum += -2; 
            manaChance = Mathf.RoundToInt(manaChance * 0.85f);
        }
        else if (countSphere == 3)
        {
            heartNum += -1;
            heartChance = Mathf.RoundToInt(heartChance * 0.75f);
            manaNum += -1;
        }
        else if (countSphere == 4)
        {
            manaChance = Mathf.RoundToInt(manaChance * 1.15f);
        }
        else if (countSphere == 5)
        {
            heartNum += 1;
            heartChance = Mathf.RoundToInt(heartChance * 1.05f);
            manaNum += 1;
            manaChance = Mathf.RoundToInt(manaChance * 1.25f);
        }
        else if (countSphere == 6)
        {
            heartNum += 2;
            heartChance = Mathf.RoundToInt(heartChance * 1.1f);
            manaNum += 2;
            manaChance = Mathf.RoundToInt(manaChance * 1.35f);
        }
        else if (countSphere == 7)
        {
            heartNum += 3;
            heartChance = Mathf.RoundToInt(heartChance * 1.15f);
            manaNum += 3;
            manaChance = Mathf.RoundToInt(manaChance * 1.45f);
        }

        Player.plusPercentHeartSphereNumber = heartNum;
        Player.plusPercentHeartSphereChance = heartChance;
        Player.plusPercentManaSphereNumber = manaNum;
        Player.plusPercentManaSphereChance = manaChance;
    }

    /// <summary>
    /// Adds to the player's current bonus-sphere values.
    /// </summary>
    public void AddBonusSphereValue(int heartNum, int heartChance, int manaNum, int manaChance)
    {
        Player.plusPercentHeartSphereNumber += heartNum;
        Player.plusPercentHeartSphereChance += heartChance;
        Player.plusPercentManaSphereNumber += manaNum;
        Player.plusPercentManaSphereChance += manaChance;
    }

    /// <summary>
    /// The cart Animation that the kallikantzaros routines play and parent to.
    /// </summary>
    public void SetSubMonsterAnimation(Animation newSubMonster)
    {
        subMonsterAnimation = newSubMonster;
    }

    /// <summary>
    /// Loads base stats by Monster_ID: PvP opponents fill pvpEnemyData, others fill
    /// monster_property. The method then copies the shared stats and rebuilds the per-attack arrays
    /// at the skill count.
    /// </summary>
    public void Setup_Monster_FromMonsterList()
    {
        if (cal_Stat == null)
        {
            cal_Stat = GetComponent<Monster_Stat_Calculate>();
        }
        if (isPvPEnemy)
        {
            pvpEnemyData = cal_Stat.PvPEnemy_Calculate_BaseStat(Monster_ID);
        }
        else
        {
            monster_property = cal_Stat.Monster_Calculate_BaseStat(Monster_ID);
        }

        element = cal_Stat.Element;
        Hit_point = cal_Stat.Stat_Hp;
        exp = cal_Stat.Stat_Exp;
        job_exp = cal_Stat.Stat_Exp_Job;
        money = cal_Stat.Stat_Gold;
        Speed_min = cal_Stat.Speed_Min;
        Speed_max = cal_Stat.Speed_Max;

        Defence = cal_Stat.Stat_Defence;
        Poison_Resis = cal_Stat.Poison_Resis;
        Stun_Resis = cal_Stat.Stun_Resis;
        Sleep_Resis = cal_Stat.Sleep_Resis;
        Silent_Resis = cal_Stat.Silent_Resis;
        Stat_Fire_DEF = cal_Stat.Stat_Fire_DEF;
        Stat_Fire_DMG = cal_Stat.Stat_Fire_DMG;
        Stat_Wind_DEF = cal_Stat.Stat_Wind_DEF;
        Stat_Wind_DMG = cal_Stat.Stat_Wind_DMG;
        Stat_Water_DEF = cal_Stat.Stat_Water_DEF;
        Stat_Water_DMG = cal_Stat.Stat_Water_DMG;
        Stat_Earth_DEF = cal_Stat.Stat_Earth_DEF;
        Stat_Earth_DMG = cal_Stat.Stat_Earth_DMG;
        Stat_Light_DEF = cal_Stat.Stat_Light_DEF;
        Stat_Light_DMG = cal_Stat.Stat_Light_DMG;
        Stat_Dark_DEF = cal_Stat.Stat_Dark_DEF;
        Stat_Dark_DMG = cal_Stat.Stat_Dark_DMG;

        //Extra For Pvp
        if(isPvPEnemy)
        {
            Stat_Manapoint = cal_Stat.Stat_Manapoint;
            Stat_Critical_chance = cal_Stat.Stat_Critical_chance;
            Stat_Critical_damage = cal_Stat.Stat_Critical_damage;
            Stat_Attack_Error = cal_Stat.Stat_Attack_Error;
            Stat_MP_Drop_Rate = cal_Stat.Stat_MP_Drop_Rate;
            Stat_MP_Drop_Amount = cal_Stat.Stat_MP_Drop_Amount;
            Stat_HP_Drop_Rate = cal_Stat.Stat_HP_Drop_Rate;
            Stat_HP_Drop_Amount = cal_Stat.Stat_HP_Drop_Amount;
        }

        int attack_hit_count = cal_Stat.Stat_Skill.Length;
        Attack_id = new String[attack_hit_count];
        Attack_name = new String[attack_hit_count];
        Attack_action = new String[attack_hit_count];
        Attack_type = new String[attack_hit_count];
        Percent_action = new int[attack_hit_count];
        Attack_min = new int[attack_hit_count];
        Attack_max = new int[attack_hit_count];
        attack_hit_delay = new float[attack_hit_count];
        attack_hit = new int[attack_hit_count];
        attack_hit_period = new float[attack_hit_count];
        for (int i = 0; i < attack_hit_count; i++)
        {
            Attack_id[i] = cal_Stat.Stat_Skill[i].id;
            Attack_name[i] = cal_Stat.Stat_Skill[i].name;
            Attack_action[i] = cal_Stat.Stat_Skill[i].animatename;
            Attack_type[i] = cal_Stat.Stat_Skill[i].type;
            Percent_action[i] = cal_Stat.Stat_Skill[i].percent;
            Attack_min[i] = cal_Stat.Stat_Skill[i].damage;
            Attack_max[i] = cal_Stat.Stat_Skill[i].damage_error;
            attack_hit_delay[i] = cal_Stat.Stat_Skill[i].attack_hit_delay;
            attack_hit[i] = cal_Stat.Stat_Skill[i].attack_hit;
            attack_hit_period[i] = cal_Stat.Stat_Skill[i].attack_hit_period;
            // Added with +=, so the total builds on the field's existing value.
            sumWeight_attack += Percent_action[i];
        }
        // Starts at full HP with the first cooldown already rolled.
        current_hitpoint = Hit_point;
        Attack_Cooldown = UnityEngine.Random.Range(Speed_min, Speed_max);
        if (isPvPEnemy)
        {
            acttackIndexList = new Dictionary<string, int>();
            for (int i = 0; i < Attack_id.Length; i++)
            {
                // Attack 0 is keyed "1". Other attacks are keyed by the first four characters of
                // their id, and the first index wins, so "ab12-1" and "ab12-2" both map to the
                // earlier one. Substring throws for ids shorter than 4 characters.
                if (i == 0)
                {
                    acttackIndexList.Add("1", i);
                }
                else
                {
                    int skillIndex = 0;
                    if (!acttackIndexList.TryGetValue(Attack_id[i].Substring(0, 4), out skillIndex))
                    {
                        acttackIndexList.Add(Attack_id[i].Substring(0, 4), i);
                    }
                }
            }
        }
    }

    IEnumerator SetMonsterPvPAi()
    {
        // Polls every frame until the AI component has been added.
        yield return new WaitUntil(() => GetComponent<Monster_PvPAi>() != null);
        monster_pvpAi = GetComponent<Monster_PvPAi>();
        monster_pvpAi.InitialAiData(pvpEnemyData, this);
        // PvP starts with a fixed 4 second cooldown, and its element is cleared before the HP bar
        // is built.
        Attack_Cooldown = 4;
        element = string.Empty;
        isReady = true;
        CreateHPBar();
    }

    /// <summary>
    /// Re-links the buff controller to this monster and the player. It works before Start has run,
    /// as long as statusEffectList is assigned.
    /// </summary>
    public void SetMonsterData()
    {
        if (buff_controller == null)
        {
            buff_controller = statusEffectList.GetComponent<BuffData_Controller>();
        }
        
        if (Player == null)
        {
            Player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
        }
        buff_controller.SetMonsterData(this, Player);
    }

}
