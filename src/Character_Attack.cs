/*
 * Plays the visuals, sounds and camera moves of battle actions for both the player's character and
 * a bot opponent, and decides when each hit lands. The public entry points (Character_Block_Flow,
 * Character_Attack_Flow, Character_Skill_Flow and the Character_Combo coroutines) first store the
 * caster and target components in shared fields. They then branch on the caster's lower-cased job.
 * Each coroutine takes effects from the resource pool and waits fixed times to line up with
 * animations and delayed sounds. It asks Calculate_Damage for damage or for the affected monsters,
 * applies hits through getHit, and ends by pooling effects and setting the caster idle. The
 * isPlayer flag picks the Character_Action or Monster_Action side and the pool category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on the same object as Calculate_Damage and CameraController, which Start fetches with
/// GetComponent. Start also resolves the scene managers, so no flow can run before Start has run.
/// </summary>
public class Character_Attack : MonoBehaviour {

    private Game_Analytic_Manager Analytic_Controller;
    private Game_ResourcePool_Manager resourcePoolManager;
    private Calculate_Damage damage_controller;
    private CameraController cameraControl;
    /// <summary>
    /// These four fields are written only by GetCasterAndTargetComponent. Player calls fill
    /// caster_as_Player and target_as_Monster, and bot calls fill caster_as_Monster and
    /// target_as_Player. So after a bot call, caster_as_Player still holds the last player caster,
    /// or null before any player call. Coroutines read the fields again after each yield, so they
    /// see whatever the most recently started flow stored.
    /// </summary>
    private Character_Action caster_as_Player;
    private Character_Action target_as_Player;
    private Monster_Action caster_as_Monster;
    private Monster_Action target_as_Monster;
    /// <summary>
    /// Parent for the combo name label built in CreateComboTab; must be assigned before any combo
    /// runs.
    /// </summary>
    public GameObject Sphere_Panel;
    /// <summary>
    /// Its starting euler angles are cached in Start and put back by resetCam after combos that
    /// move the camera.
    /// </summary>
    public GameObject middlePoint;
    /// <summary>
    /// Only its position is used, cached once in Start as the spot where Critical_Flash effects
    /// appear.
    /// </summary>
    public GameObject UICamera;
	private Game_Sound_Manager SoundManager;
    /// <summary>
    /// Snapshot taken in Start; later moves of UICamera do not change where critical flashes are
    /// placed.
    /// </summary>
    private Vector3 UICameraPosition;
    /// <summary>
    /// Rotation that resetCam restores on middlePoint; captured once, so changes made to
    /// middlePoint before Start would be baked in.
    /// </summary>
    private Vector3 middleCameraAngles;

    /// <summary>
    /// Height assumed for the player character when a bot attacks it, because only monsters expose
    /// a size here. Hit effects aim at half of it, 1.5 units above the character's position.
    /// </summary>
    private int CHARACTERSIZE = 3;

    /// <summary>
    /// Looks up the three managers by scene object name, and the damage and camera components on
    /// this object. UICamera and middlePoint must be assigned in advance, or reading their
    /// transforms throws here.
    /// </summary>
    private void Start() {
        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        resourcePoolManager = GameObject.Find("Game_ResourcePool_Manager").GetComponent<Game_ResourcePool_Manager>();
		SoundManager = GameObject.Find ("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
        damage_controller = gameObject.GetComponent<Calculate_Damage>();
        cameraControl = gameObject.GetComponent<CameraController>();
        UICameraPosition = UICamera.transform.position;
        middleCameraAngles = middlePoint.transform.eulerAngles;
    }



    /// <summary>
    /// A null caster or target leaves the matching field at its previous value instead of clearing
    /// it. Character_Block_Flow passes a null target, so its call updates only the caster field.
    /// </summary>
    private void GetCasterAndTargetComponent(bool isPlayer, GameObject caster, GameObject target) {
        if(isPlayer) {
            if(caster != null)caster_as_Player = caster.GetComponent<Character_Action>();
            if(target != null)target_as_Monster = target.GetComponent<Monster_Action>();
        } else {
            if(target != null)target_as_Player = target.GetComponent<Character_Action>();
            if(caster != null)caster_as_Monster = caster.GetComponent<Monster_Action>();
        }
    }

    /// <summary>
    /// Lower-cases the job so the flows can compare it against "warrior", "mage", "thief" and
    /// "ranger". A job matching none of these makes the flows do only their shared setup. The
    /// caster field for the chosen side must already be set, or this throws.
    /// </summary>
    private string GetCasterJob(bool isPlayer) {
        if (isPlayer) {
            return caster_as_Player.Stat_Class.ToLower();
        } else {
            return caster_as_Monster.pvpEnemyData._job.ToLower();
        }
    }

    /// <summary>
    /// Lower-cased so the thief combos can test for "male". Every other value, including mixed case
    /// in the source data, is lower-cased first and then takes the non-male branch.
    /// </summary>
    private string GetCasterSex(bool isPlayer) {
        if (isPlayer) {
            return caster_as_Player.Stat_Sex.ToLower();
        } else {
            return caster_as_Monster.pvpEnemyData._gender.ToLower();
        }
    }

    /// <summary>
    /// Called at the end of every flow. The player caster is also re-aligned by AdjustRotation,
    /// since combos turn it with LookTo. A bot instead calls RandomAttack once it is idle.
    /// </summary>
    private void SetIdleAnimation(bool isPlayer) {
        if (isPlayer) {
            caster_as_Player.SetCharacterIdelAnimation();
            caster_as_Player.AdjustRotation();
        } else {
            caster_as_Monster.SetCharacterIdelAnimation();
            caster_as_Monster.RandomAttack();
        }
    }

    /// <summary>
    /// Character_Skill_Flow clears isCalculateElement before each combo. Only Blade Dance, Titan
    /// Slash and Elemental Blast set it back to true through this method, before their damage
    /// calls.
    /// </summary>
    private void SetCalculateElementDamage(bool isPlayer) {
        if (isPlayer) {
            caster_as_Player.isCalculateElement = true;
        } else {
            caster_as_Monster.isCalculateElement = true;
        }
    }

    /// <summary>
    /// Punches the main camera's field of view in to 80% over 0.05 s, then after 0.06 s eases it
    /// back over 0.05 s; a 60 degree view goes 60 to 48 to 60. iTween only produces the values,
    /// calling UpdateCameraFOV on this object each update to apply them. The whole effect is
    /// skipped when no player caster is stored or the player has already won.
    /// </summary>
    private IEnumerator ShakeCamera() {
        if (caster_as_Player != null && !caster_as_Player.isWinning) {
            float Cam_FOV = Camera.main.fieldOfView;
            iTween.ValueTo(Camera.main.gameObject, iTween.Hash("from", Cam_FOV, "to", Cam_FOV*0.8, "time", (0.05f), "onupdatetarget", this.gameObject, "onUpdate", "UpdateCameraFOV", "easetype", iTween.EaseType.easeOutCirc));
            yield return new WaitForSeconds(0.06f);
            iTween.ValueTo(Camera.main.gameObject, iTween.Hash("from", Cam_FOV*0.8, "to", Cam_FOV, "time", (0.05f), "onupdatetarget", this.gameObject, "onUpdate", "UpdateCameraFOV", "easetype", iTween.EaseType.easeInCirc));
        }
    }

    /// <summary>
    /// Shakes only while the stored player caster exists, has not won and still faces at least one
    /// monster, so the shake stops once the last monster is gone. The decision rests on the
    /// player-side field alone, so bot turns shake under the same checks.
    /// </summary>
    private void ShakeCameraWithTween(bool isPlayer, GameObject obj, Vector3 amount, float time) {
        if (caster_as_Player != null && !caster_as_Player.isWinning && caster_as_Player.remainingMonsters > 0) {
            iTween.ShakePosition(obj, amount, time);
        }
    }

    /// <summary>
    /// Same guard as ShakeCameraWithTween, but takes a full iTween hash so callers can set amount,
    /// time and easing together, as Sky Shooter does.
    /// </summary>
    private void ShakeCameraWithTweenAndHash(bool isPlayer, GameObject obj, Hashtable hash) {
        if (caster_as_Player != null && !caster_as_Player.isWinning && caster_as_Player.remainingMonsters > 0) {
            iTween.ShakePosition(obj, hash);
        }
    }

    /// <summary>
    /// Only records the rotation; nothing turns until resetCam applies it.
    /// </summary>
    public void changeCamRotation(Vector3 newRot) {
        cameraControl.resetRotation = newRot;
    }

    /// <summary>
    /// Only records the position; resetCam later tweens the camera back to it in local space.
    /// </summary>
    public void changeCamPosition(Vector3 newPos) {
        cameraControl.resetPosition = newPos;
    }

    /// <summary>
    /// Uses the same guard as the shakes. It restores middlePoint's rotation from Start, eases the
    /// camera to resetPosition in local space over 1 s and snaps its local rotation to
    /// resetRotation. It then starts an endless 3 s ping-pong drift of 0.5 units along x.
    /// </summary>
    public void resetCam() {
        if (caster_as_Player != null && !caster_as_Player.isWinning && caster_as_Player.remainingMonsters > 0) {
            middlePoint.transform.eulerAngles = middleCameraAngles;
            iTween.MoveTo(cameraControl.gameObject, iTween.Hash(
                                             "position", cameraControl.resetPosition,
                                             "time", 1f,
                                             "easetype", iTween.EaseType.easeInOutQuad,
                                             "islocal", true
                                         ));
            // The rotation is set at once rather than tweened, so it lands at the start of the 1 s
            // position ease.
            cameraControl.transform.localEulerAngles = cameraControl.resetRotation;
            // MoveBy is relative and loops forever, so the camera keeps swaying around wherever
            // the MoveTo leaves it.
            iTween.MoveBy(cameraControl.gameObject, iTween.Hash("x", 0.5f, "time", 3, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
        }
    }


    /// <summary>
    /// The category must match the one CreateEffectWhenAttack used for the same isPlayer value,
    /// because player and bot effects are drawn from separate pool categories.
    /// </summary>
    private void ReturnEffectToPool(bool isPlayer, GameObject returnEffect) {
        if (isPlayer) {
            resourcePoolManager.ReturnEffectToPool(returnEffect, Game_ResourcePool_Manager.EffectType.characterBattleEffect);
        } else {
            resourcePoolManager.ReturnEffectToPool(returnEffect, Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
        }
    }

    /// <summary>
    /// Batch form of ReturnEffectToPool. Callers build the list inline, so it can include entries
    /// left null when an optional effect such as a critical flash was not created.
    /// </summary>
    private void ReturnEffectListToPool(bool isPlayer, List<GameObject> returnEffect) {
        if (isPlayer) {
            resourcePoolManager.ReturnEffectListToPool(returnEffect, Game_ResourcePool_Manager.EffectType.characterBattleEffect);
        } else {
            resourcePoolManager.ReturnEffectListToPool(returnEffect, Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
        }
    }

    /// <summary>
    /// Fetches a pooled effect by folder and name from the category for the given side. A position
    /// of exactly Vector3.zero means the pooled object keeps its current position. Callers that
    /// parent or place the effect themselves pass zero, and an effect wanted at the world origin
    /// cannot be placed through this argument.
    /// </summary>
    private GameObject CreateEffectWhenAttack(bool isPlayer, string path, string effectName, Vector3 position) {
        GameObject returnObject;

        if (isPlayer) {
            returnObject = resourcePoolManager.GetEffectFromPool(path, effectName, Game_ResourcePool_Manager.EffectType.characterBattleEffect);
        } else {
            returnObject = resourcePoolManager.GetEffectFromPool(path, effectName, Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
        }

        if (position != Vector3.zero) {
            returnObject.transform.position = position;
        }

        return returnObject;
    }

    /// <summary>
    /// Loads a fresh ComboName prefab on every combo instead of pooling it. It first destroys any
    /// object named ComboNameDisplay, so one label carries that name at a time. The label sits 170
    /// units above the panel centre at local z -1. The return is the first UILabel under the
    /// prefab, and callers set its text to a localized skill name right away.
    /// </summary>
    private UILabel CreateComboTab() {
        if (GameObject.Find("ComboNameDisplay") != null) {
            Destroy(GameObject.Find("ComboNameDisplay"));
        }
        var parent = Sphere_Panel;
        GameObject returnObject = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/ComboName", typeof(GameObject)));
        returnObject.name = "ComboNameDisplay";
        returnObject.transform.parent = parent.transform;
        returnObject.transform.localPosition = new Vector3(0, 170, -1);
        return returnObject.GetComponentInChildren<UILabel>();
    }

    /// <summary>
    /// Only player combos are recorded; bot combos pass through without an analytics call.
    /// </summary>
    private void SendComboAnalytic(string value, bool isPlayer) {
        if (isPlayer) {
            Analytic_Controller.PerformCombo(value);
        }
    }












    /****************************************************
	 *  Character_Skill
	****************************************************/
    public IEnumerator Character_Block_Flow(GameObject caster, bool isPlayer) {
        // Only the caster is looked up, so the target fields keep earlier values. isBlock stays
        // true until the Block animation has finished further down.
        GetCasterAndTargetComponent(isPlayer, caster, null);
        string job = GetCasterJob(isPlayer);
        bool isExtraBlock;

        if (isPlayer) {
            caster_as_Player.isBlock = true;
            // FindBuffDataType returns -1 for a missing buff type, so the extra block needs a
            // remaining_dmg buff and no mp buff. Example: remaining_dmg found at index 2 with mp
            // absent gives true, which adds the wall effect below.
            isExtraBlock = caster_as_Player.buff_controller.FindBuffDataType("remaining_dmg") != -1 && caster_as_Player.buff_controller.FindBuffDataType("mp") == -1;
            caster_as_Player.SelectActionMode(0, 0.1f, "Block");
            caster_as_Player.Character_Face.CallAction("block");

        } else {
            caster_as_Monster.isBlock = true;
            isExtraBlock = caster_as_Monster.buff_controller.FindBuffDataType("remaining_dmg") != -1 && caster_as_Monster.buff_controller.FindBuffDataType("mp") == -1;
            caster_as_Monster.SelectActionMode(0, 0.1f, "Block");
			// The bot plays the HALT sound at once with no delay. The player side shows a block
			// face through Character_Face instead.
			StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.HALT, 0.0f));

    }

        GameObject cast_effect = null;

        // The mage block effect is placed on the ground under the caster (y 0). The bot's copy is
        // turned 180 degrees around y.
        if (job == "mage") {
            cast_effect = CreateEffectWhenAttack(isPlayer, "Mage", "Mage_Block", new Vector3(caster.transform.position.x, 0, caster.transform.position.z));
            if (!isPlayer) {
                cast_effect.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        // The wall effect uses the caster's full position and plays its sound directly rather than
        // through a delayed coroutine. Its rotation is set for both sides: zero for the player and
        // 180 around y for the bot.
        if (isExtraBlock) {
            cast_effect = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "ImpenetrableWall_Block", caster.transform.position);
			SoundManager.PlaySFX_Combo (Game_Sound_Manager.AudioIndex.CBWR_IMPENETRABLEWALL02);
            if (!isPlayer) {
                cast_effect.transform.localEulerAngles = new Vector3(0, 180, 0);
            } else {
                cast_effect.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        // WaitUntil checks every frame until the Block clip no longer plays. Only then are isBlock
        // cleared and idle set, so the block lasts exactly as long as the animation.
        if (isPlayer) {
            yield return new WaitUntil(() => !caster_as_Player.CheckPlayAnimation("Block"));
            caster_as_Player.isBlock = false;
            caster_as_Player.SetCharacterIdelAnimation();
        } else {
            yield return new WaitUntil(() => !caster_as_Monster.CheckPlayAnimation("Block"));
            caster_as_Monster.isBlock = false;
            caster_as_Monster.SetCharacterIdelAnimation();
        }

        // cast_effect is null unless the caster is a mage or had the extra block, so nothing is
        // pooled for a plain block.
        if (cast_effect != null) {
            ReturnEffectToPool(isPlayer, cast_effect);
        }
    }




    /****************************************************
	 *  Character_Attack
	****************************************************/
    public void Character_Attack_Flow(GameObject caster, GameObject target, bool isPlayer, int attackId, string current_element, int damage) {
        // The target reacts first (monster Defend, player AutoBlock), then the job coroutine
        // starts and does its own animation timing. damage matters only when a bot hits the
        // player; player hits pass 0 to the monster's getHit.
        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        if (isPlayer) {
            target_as_Monster.Defend();
        } else {
            target_as_Player.AutoBlock();
        }

        if (job == "warrior") {
            StartCoroutine(Warrior_Attack_Flow(caster, target, isPlayer, attackId, current_element, damage));
        } else if (job == "mage") {
            StartCoroutine(Mage_Attack_Flow(caster, target, isPlayer, attackId, current_element, damage));
        } else if (job == "thief") {
            StartCoroutine(Thief_Attack_Flow(caster, target, isPlayer, attackId, current_element, damage));
        } else if (job == "ranger") {
            StartCoroutine(Ranger_Attack_Flow(caster, target, isPlayer, attackId, current_element, damage));
        }
    }

    /// <summary>
    /// attackId has two forms. For a player it is the combo id string itself: its first character
    /// is the skill type and its fourth the combo slot. For a bot it is a decimal index into
    /// caster_as_Monster.Attack_id, whose entry is read the same way. Example: "31020" gives
    /// skillType "3" and comboType "2", which starts Character_ComboB. Only skill type "3" starts
    /// anything, and ids shorter than four characters throw in Substring.
    /// </summary>
    public void Character_Skill_Flow(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {
        GetCasterAndTargetComponent(isPlayer, caster, target);
        string skillType = "0";
        string comboType = "0";

        if (isPlayer) {
            skillType = attackId.Substring(0, 1);
            comboType = attackId.Substring(3, 1);
            // Per-combo flags reset before dispatch: critical off and element damage off. The
            // combos that need element damage turn it on again through SetCalculateElementDamage.
            // ClearWinElement runs on the player side only.
            caster_as_Player.isAttacking = true;
            caster_as_Player.isCombo = true;
            caster_as_Player.isCritical = false;
            caster_as_Player.isCalculateElement = false;
            caster_as_Player.ClearWinElement();
            target_as_Monster.Defend();
        } else {
            // int.Parse throws on a non-numeric id, and indexing throws when the number is past
            // the end of Attack_id.
            skillType = caster_as_Monster.Attack_id[int.Parse(attackId)].Substring(0, 1);
            comboType = caster_as_Monster.Attack_id[int.Parse(attackId)].Substring(3, 1);
            caster_as_Monster.isCombo = true;
            caster_as_Monster.isCritical = false;
            caster_as_Monster.isCalculateElement = false;
            target_as_Player.AutoBlock();
        }

        if (skillType == "3") {
            if (comboType == "1") {
                StartCoroutine(Character_ComboA(caster, target, isPlayer, attackId, current_element));
            } else if (comboType == "2") {
                StartCoroutine(Character_ComboB(caster, target, isPlayer, attackId, current_element));
            } else if (comboType == "3") {
                StartCoroutine(Character_ComboC(caster, target, isPlayer, attackId, current_element));
            } else if (comboType == "4") {
                StartCoroutine(Character_ComboD(caster, target, isPlayer, attackId, current_element));
            } else if (comboType == "5") {
                StartCoroutine(Character_ComboE(caster, target, isPlayer, attackId, current_element));
            }
        }
    }


    /// <summary>
    /// Plays the swing; after 1.15 s, the same delay the attack sound is scheduled with, it spawns
    /// the slash and hit effects and applies the hit. It pools the effects 0.55 s later.
    /// </summary>
    public IEnumerator Warrior_Attack_Flow(GameObject caster, GameObject target, bool isPlayer, int attackId, string current_element, int damage) {

        string gender;
        float targetSize;

        if (isPlayer) {
            // Ids 1, 2 and 3 map to Attack_A, Attack_B and Critical. Any other value selects no
            // animation but still runs the effect timeline.
            if (attackId == 1) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Player.SelectActionMode(2, 0.1f, "Critical");
			StartCoroutine(SoundManager.PlaySFX_CharAttack_WithDelay(Game_Sound_Manager.AudioIndex.WR_ATK,1.15f));
            gender = caster_as_Player.Stat_Sex;
            targetSize = target_as_Monster.size;
        } else {
            // A bot with no chosen attack gets Random.Range(1, 3), which for ints yields 1 or 2,
            // so random bot swings are never critical.
            if (attackId == 0) attackId = Random.Range(1, 3);
            if (attackId == 1) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Monster.SelectActionMode(2, 0.1f, "Critical");
			StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.WR_ATK,1.15f));
            gender = caster_as_Monster.pvpEnemyData._gender;
            // The player character's height is taken as the fixed CHARACTERSIZE, because no size
            // is read from Character_Action.
            targetSize = CHARACTERSIZE;
        }

        yield return new WaitForSeconds(1.15f);

        GameObject effectAtk = null, effectCri = null, effectHit = null;
        // An attackId of 0 can only reach here from a player call, since bots replace 0 above. It
        // spawns no swing effect, only the hit effect.
        if (attackId != 0) {
            effectAtk = CreateEffectWhenAttack(isPlayer, "Warrior/Attack", "warrior_atk_" + current_element.ToLower(), Vector3.zero);
            // The swing effect is parented to the caster and lifted 0.1 locally, so the rotations
            // below are relative to the caster.
            effectAtk.transform.parent = caster.transform;
            effectAtk.transform.localPosition = new Vector3(0, 0.1f, 0);

            // A critical adds a flash at the cached UI camera position and tilts the swing by
            // gender: -12 degrees around z for male, -25 for female. Any other gender keeps the
            // pooled rotation. Attack_A uses -157 around z and Attack_B +13.
            if (attackId == 3) {
                effectCri = CreateEffectWhenAttack(isPlayer, "Battle", "Critical_Flash", UICameraPosition);
                if (gender.ToLower() == "male") effectAtk.transform.localEulerAngles = new Vector3(0, 0, -12);
                else if (gender.ToLower() == "female") effectAtk.transform.localEulerAngles = new Vector3(0, 0, -25);
            } else if (attackId == 2) effectAtk.transform.localEulerAngles = new Vector3(0, 0, 13);
            else if (attackId == 1) effectAtk.transform.localEulerAngles = new Vector3(0, 0.12f, -157);
        }

        effectHit = CreateEffectWhenAttack(isPlayer, "Warrior/Attack", "warrior_atk_hit_" + current_element.ToLower(), Vector3.zero);
        // The hit effect goes 0.5 to the left of the target and halfway up its height, assigned as
        // localPosition. Example: a target at (4, 0, 2) with size 3 gives (3.5, 1.5, 2). Abs keeps
        // the point above the target even for a negative size.
        effectHit.transform.localPosition = new Vector3(target.transform.position.x - 0.5f, target.transform.position.y + (Mathf.Abs(targetSize) / 2), target.transform.position.z);

        // Player hits pass 0 to the monster's getHit. Bot hits pass the damage computed by the
        // caller, along with the element and the attacking Monster_Action.
        if (isPlayer) {
            target_as_Monster.getHit(0);
        } else {
            target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
        }

        StartCoroutine(ShakeCamera());

        yield return new WaitForSeconds(0.55f);
        // effectAtk and effectCri are still null when they were not created, and go into the list
        // as null.
        ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectAtk, effectCri, effectHit });
        SetIdleAnimation(isPlayer);
    }

    /// <summary>
    /// Picks the cast sound by exact element match. Only the six lower-case names play a sound; any
    /// other spelling plays nothing but still runs the explosion.
    /// </summary>
    private IEnumerator Mage_Attack_Flow(GameObject caster, GameObject target, bool isPlayer, int attackId, string current_element, int damage) {

        if (isPlayer) {
            if (attackId == 1) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Player.SelectActionMode(2, 0.1f, "Critical");

			if (current_element == "wind") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_WIND, 1.15f));
			} else if (current_element == "water") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_WATER, 1.15f));
			} else if (current_element == "fire") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_FIRE, 1.15f));
			} else if (current_element == "earth") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_EARTH, 1.15f));
			} else if (current_element == "light") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_LIGHT, 1.15f));
			} else if (current_element == "dark") {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.MA_ATK_DARK, 1.15f));
			}
        } else {
            // Same fallback as the warrior: a bot attackId of 0 becomes 1 or 2, never the critical
            // 3.
            if (attackId == 0) attackId = Random.Range(1, 3);
            if (attackId == 1) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Monster.SelectActionMode(2, 0.1f, "Critical");

			if (current_element == "wind") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_WIND, 1.15f));
			} else if (current_element == "water") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_WATER, 1.15f));
			} else if (current_element == "fire") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_FIRE, 1.15f));
			} else if (current_element == "earth") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_EARTH, 1.15f));
			} else if (current_element == "light") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_LIGHT, 1.15f));
			} else if (current_element == "dark") {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.MA_ATK_DARK, 1.15f));
			}
        }
        
        // Waits the same 1.15 s the cast sound was scheduled with, so the explosion appears with
        // the sound.
        yield return new WaitForSeconds(1.15f);

        GameObject effectAtk = null, effectCri = null;
        // A critical spawns the screen flash plus element + "_explosive_Critical" on the ground at
        // the target; the bot's copy is turned 180 around y. The element is used as given in the
        // effect name, without lower-casing.
        if (attackId == 3) {
            effectCri = CreateEffectWhenAttack(isPlayer, "Battle", "Critical_Flash", UICameraPosition);
            effectAtk = CreateEffectWhenAttack(isPlayer, "Mage/Attack", current_element + "_explosive_Critical", new Vector3(target.transform.position.x, 0, target.transform.position.z));
            if (!isPlayer) {
                effectAtk.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
        } else {
            effectAtk = CreateEffectWhenAttack(isPlayer, "Mage/Attack", current_element + "_explosive", new Vector3(target.transform.position.x, 0, target.transform.position.z));
        }


        if (isPlayer) {
            target_as_Monster.getHit(0);
        } else {
            target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
        }

        StartCoroutine(ShakeCamera());


        yield return new WaitForSeconds(0.5f);

        // The caster goes idle 0.5 s after the hit, before the explosion is pooled. The explosion
        // keeps playing 3.5 s more for water and 2 s for every other element.
        SetIdleAnimation(isPlayer);

        if (current_element == "water") {
            yield return new WaitForSeconds(3.5f);
        } else {
            yield return new WaitForSeconds(2f);
        }

        ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectAtk, effectCri });
    }

    private IEnumerator Thief_Attack_Flow(GameObject caster, GameObject target, bool isPlayer, int attackId, string current_element, int damage) {

        if (isPlayer) {
            if (attackId == 1) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Player.SelectActionMode(2, 0.1f, "Critical");
            // Idle is requested right after the attack clip is chosen, on both sides. The blink,
            // teleport and slash timing that follows is driven only by the waits below.
            caster_as_Player.SetCharacterIdelAnimation();
        } else {
            if (attackId == 0) attackId = Random.Range(1, 3);
            if (attackId == 1) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Monster.SelectActionMode(2, 0.1f, "Critical");
            caster_as_Monster.SetCharacterIdelAnimation();

        }

        // Records which monster was targeted, so the second slash can be skipped if the player's
        // selected monster changed in between, for example when the first slash killed it. It
        // stays 0 for bots, which check the player's hit points instead.
        int oldMonster = 0;
        if (isPlayer) {
            oldMonster = target_as_Monster.number;
        }


        // The critical blinks out, appears beside the target, slashes twice and blinks home. Other
        // ids slash twice from where the caster stands.
        if (attackId == 3) {

            int side;

            if (isPlayer) {
                side = 1;
            } else {
                side = -1;
            }

            Vector3 tempPos = caster.transform.position;
            Vector3 tempScale = caster.transform.localScale;

            // The landing spot is 2 units short of the target on the caster's side, at ground
            // level. Example: a target at x 5 gives x 3 for the player (side 1) and x 7 for a bot
            // (side -1).
            Vector3 tempMonPos = new Vector3(target.transform.position.x - (2 * side), 0, target.transform.position.z);

            yield return new WaitForSeconds(0.27f);
            // Two blinks: scale zero then the saved scale, 0.02 s each, before the teleport below.
            for (int i = 0; i < 2; i++) {
                caster.transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(0.02f);
                caster.transform.localScale = tempScale;
                yield return new WaitForSeconds(0.02f);
            }

            caster.transform.position = tempMonPos;

            yield return new WaitForSeconds(0.19f);

            GameObject effectAtk1 = null, effectAtk2 = null, effectCri = null, effectCri2 = null;
            effectCri = CreateEffectWhenAttack(isPlayer, "Battle", "Critical_Flash", UICameraPosition);
            effectAtk1 = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_CharAttack_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
			}
            // Random.Range with ints returns 40 to 59. The first slash deals (100 - p)% of the
            // damage and the second p%. Example: 200 damage with p 40 gives 120 then 80.
            int randomPercent = Random.Range(40, 60);
            int tempDMG;

            // For the player, the damage already stored for this monster is read, and the slot is
            // overwritten with the first slash's share before getHit(0) is called. The slot is
            // indexed by the monster number minus one, so numbers start at 1.
            if (isPlayer) {
                tempDMG = caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1];
                caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1] = (int)(((100 - randomPercent) / 100f) * tempDMG);
                target_as_Monster.getHit(0);
            } else {
                // For a bot, the share is cut from the damage argument and passed straight to the
                // player's getHit.
                tempDMG = (int)(((100 - randomPercent) / 100f) * damage);
                target_as_Player.getHit(tempDMG, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());

            yield return new WaitForSeconds(0.36f);

            // The second slash needs the player's selected monster to still be the one recorded in
            // oldMonster, or the player character (for a bot) to still have hit points left.
            if ((isPlayer && oldMonster == caster_as_Player.Monster.number) || (!isPlayer && target_as_Player.currentHitPoint > 0)) {
                effectCri2 = CreateEffectWhenAttack(isPlayer, "Battle", "Critical_Flash", UICameraPosition);
                effectAtk2 = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_CharAttack_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
				}
                if (isPlayer) {
                    // Stores the remaining p% of the original damage in the same slot, so the two
                    // shares together make up tempDMG before truncation.
                    caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1] = (int)((randomPercent / 100f) * tempDMG);
                    target_as_Monster.getHit(0);
                } else {
                    tempDMG = (int)((randomPercent / 100f) * damage);
                    target_as_Player.getHit(tempDMG, current_element, string.Empty, caster_as_Monster);
                }
                StartCoroutine(ShakeCamera());
            }


            yield return new WaitForSeconds(0.38f);

            // Three blinks on the way back instead of two, then the caster snaps back to the
            // position saved before the teleport.
            for (int i = 0; i < 3; i++) {
                caster.transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(0.02f);
                caster.transform.localScale = tempScale;
                yield return new WaitForSeconds(0.02f);
            }
            caster.transform.position = tempPos;
            yield return new WaitForSeconds(0.53f);

            ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectAtk1, effectAtk2, effectCri, effectCri2 });
        } else {
            // The non-critical path has no teleport; the first slash lands 0.45 s after the
            // animation starts.
            yield return new WaitForSeconds(0.45f);

            GameObject effectAtk1 = null, effectAtk2 = null;
            effectAtk1 = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));

			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_CharAttack_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
			}

            int randomPercent = Random.Range(40, 60);
            int tempDMG;

            if (isPlayer) {
                tempDMG = caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1];
                caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1] = (int)(((100 - randomPercent) / 100f) * tempDMG);
                target_as_Monster.getHit(0);
            } else {
                tempDMG = (int)(((100 - randomPercent) / 100f) * damage);
                target_as_Player.getHit(tempDMG, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());


            // Same survival check as the critical path. The extra wait before the second slash is
            // 0.2 s for Attack_A and 0.3 s for Attack_B, and none for any other id.
            if ((isPlayer && oldMonster == caster_as_Player.Monster.number) || (!isPlayer && target_as_Player.currentHitPoint > 0)) {
                if (attackId == 1) {
                    yield return new WaitForSeconds(0.2f);
                } else if (attackId == 2) {
                    yield return new WaitForSeconds(0.3f);
                }
                effectAtk2 = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_CharAttack_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
				}
                if (isPlayer) {
                    caster_as_Player.currentDamageAllMonster[target_as_Monster.number - 1] = (int)((randomPercent / 100f) * tempDMG);
                    target_as_Monster.getHit(0);
                } else {
                    tempDMG = (int)((randomPercent / 100f) * damage);
                    target_as_Player.getHit(tempDMG, current_element, string.Empty, caster_as_Monster);
                }
                StartCoroutine(ShakeCamera());
            }

            // The tail wait differs by id (1.17 s for Attack_A, 0.89 s for Attack_B) before the
            // slash effects go back to the pool.
            if (attackId == 1) {
                yield return new WaitForSeconds(1.17f);
            } else if (attackId == 2) {
                yield return new WaitForSeconds(0.89f);
            }

            ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectAtk1, effectAtk2 });
        }
        // Reached by both branches, so the caster always ends idle after the effects are pooled.
        SetIdleAnimation(isPlayer);
    }


    private IEnumerator Ranger_Attack_Flow(GameObject caster, GameObject target, bool isPlayer, int attackId, string current_element, int damage) {

        float targetSize;

        if (isPlayer) {
            if (attackId == 1) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Player.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Player.SelectActionMode(2, 0.1f, "Critical");
            // Monster size sets the aim height. A player target instead uses the fixed
            // CHARACTERSIZE in the else branch.
            targetSize = target_as_Monster.size;
        } else {
            // Same fallback as the other jobs: a bot attackId of 0 becomes 1 or 2, never the
            // critical 3.
            if (attackId == 0) attackId = Random.Range(1, 3);
            if (attackId == 1) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_A");
            else if (attackId == 2) caster_as_Monster.SelectActionMode(2, 0.1f, "Attack_B");
            else if (attackId == 3) caster_as_Monster.SelectActionMode(2, 0.1f, "Critical");
            targetSize = CHARACTERSIZE;
        }


        
        // 1.2 s passes before the arrow appears, 0.05 s more than the warrior and mage wait.
        yield return new WaitForSeconds(1.2f);
        
        GameObject effectAtk = null, effectCri = null, effectHit = null;

        int side;

        if (isPlayer) {
            side = 1;
        } else {
            side = -1;
        }

        // Aim point halfway up the target. Example: a target at (6, 0, 1) of size 2 gives (6, 1,
        // 1).
        Vector3 targetPosition = new Vector3(target.transform.position.x, target.transform.position.y + (targetSize / 2), target.transform.position.z);


        if (attackId != 3) {
            // A normal arrow starts one unit from the caster toward the positive x side for the
            // player (side 1) and the negative side for a bot, at height 1. LookAt then points it
            // at the aim point.
            effectAtk = CreateEffectWhenAttack(isPlayer, "Ranger/Attack", "Ranger_arrow_" + current_element + "", new Vector3(caster.transform.position.x + side, 1.0f, caster.transform.position.z));
            effectAtk.transform.LookAt(targetPosition);
			if (isPlayer) {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.RA_ATK, 0));
			} else {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay (Game_Sound_Manager.AudioIndex.RA_ATK, 0));
			}
        }

        else {
            effectCri = CreateEffectWhenAttack(isPlayer, "Battle", "Critical_Flash", UICameraPosition);
			if (isPlayer) {
				StartCoroutine (SoundManager.PlaySFX_CharAttack_WithDelay (Game_Sound_Manager.AudioIndex.RA_ATK, 0));
			} else {
				StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay (Game_Sound_Manager.AudioIndex.RA_ATK, 0));
			}
            // The critical arrow starts at the left-hand joint found by this path. If the path is
            // missing, Find returns null and reading position throws.
            effectAtk = CreateEffectWhenAttack(isPlayer, "Ranger/Attack", "Ranger_arrow_" + current_element + "", caster.transform.Find("RootJt/BodyJt/ChestJt/LtClavicalJt/LtShoulderJt/LtArmJt/LtHandJt").position);
            effectAtk.transform.LookAt(targetPosition);
        }

        yield return new WaitForSeconds(0.3f);

        // The hit effect and damage come 0.3 s after the arrow, as its travel time.
        effectHit = CreateEffectWhenAttack(isPlayer, "Ranger/Attack", "Ranger_hit_" + current_element + "", targetPosition);

        if (isPlayer) {
            target_as_Monster.getHit(0);
        } else {
            target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
        }
        StartCoroutine(ShakeCamera());

		// The caster goes idle as soon as the hit lands, before any effect is pooled.
		SetIdleAnimation(isPlayer);

        yield return new WaitForSeconds(0.3f);



        // The arrow and flash are pooled 0.3 s after impact, while the hit effect stays a further
        // 1 s.
        ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectAtk, effectCri });

        yield return new WaitForSeconds(1f);
        ReturnEffectListToPool(isPlayer, new List<GameObject>() { effectHit });
    }





    /****************************************************
	 *  Character_Combo
	****************************************************/

    public IEnumerator Character_ComboA(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {

        // Slot A combo. The shared setup aims the caster at the target; then one job-specific
        // sequence runs.
        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        // Attack point in front of the target, offset by its x scale over 25 and at the caster's
        // height. Example: a target at x 10 with x scale 50 gives x 8.
        Vector3 Attack_pos = new Vector3(target.transform.position.x - target.transform.localScale.x / 25, caster.transform.position.y, target.transform.position.z);
        // A time of 0 makes the turn instant. The y of 0 keeps the look flat rather than tilting
        // the caster.
        iTween.LookTo(caster, new Vector3(Attack_pos.x, 0, Attack_pos.z), 0.0f);

        if (job == "warrior") {
            SendComboAnalytic("Dashing Attack", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_31010");
            GameObject BraveS;
            // The dash effect starts at the caster's position; only the bot's copy is turned 180
            // around y below.
            BraveS = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "DashingAttack", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_DASHINGATTACK,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_DASHINGATTACK,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_A");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_A");
                BraveS.transform.localEulerAngles = new Vector3(0, 180, 0);
            }

            int damage = 0;
            bool isDrop = true;

            // One damage call up front decides the path. A currentMultiDamageHit of 0 means a
            // single blow: two camera shakes 0.5 s apart, then one getHit with isDrop true.
            // Otherwise each loop pass calls the damage calculation again and hits every monster
            // it returns.
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);

                if (caster_as_Player.currentMultiDamageHit == 0) {
                    yield return new WaitForSeconds(0.5f);

                    ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.6f);
                    yield return new WaitForSeconds(0.5f);
                    ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(1f, 1f, 0f), 0.3f);

                    target_as_Monster.getHit(0, true);
                } else {

                    // This method never lowers currentMultiDamageHit, so the loop ends only when
                    // the damage calls or other code bring it to 0. The count left picks the
                    // pacing: 3 gives a light 0.6 s shake and a 0.5 s wait, 2 a strong 0.3 s shake
                    // and a 0.3 s wait, and any other count a 0.2 s wait.
                    while (caster_as_Player.currentMultiDamageHit > 0) {

                        if (caster_as_Player.currentMultiDamageHit == 3) {
                            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.6f);
                            yield return new WaitForSeconds(0.5f);
                        } else if (caster_as_Player.currentMultiDamageHit == 2) {
                            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(1f, 1f, 0f), 0.3f);
                            yield return new WaitForSeconds(0.3f);
                        } else {
                            yield return new WaitForSeconds(0.2f);
                        }
                        tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                        foreach (Monster_Action m in tempTarget) {
                            m.getHit(0, isDrop);
                        }
                        // isDrop is true only for the first volley, so monsters hit by later
                        // volleys get false.
                        isDrop = false;
                    }
                }
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                // For a bot, attackId is parsed as an index each call; the damage value comes back
                // directly rather than as a list of monsters.
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);

                if (caster_as_Monster.currentMultiDamageHit == 0) {
                    yield return new WaitForSeconds(0.5f);

                    ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.6f);
                    yield return new WaitForSeconds(0.5f);
                    ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(1f, 1f, 0f), 0.3f);

                    target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                } else {

                    while (caster_as_Monster.currentMultiDamageHit > 0) {

                        if (caster_as_Monster.currentMultiDamageHit == 3) {
                            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.6f);
                            yield return new WaitForSeconds(0.5f);
                        } else if (caster_as_Monster.currentMultiDamageHit == 2) {
                            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(1f, 1f, 0f), 0.3f);
                            yield return new WaitForSeconds(0.3f);
                        } else {
                            yield return new WaitForSeconds(0.2f);
                        }
                        damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                        target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                        isDrop = false;
                        // The bot loop waits an extra 0.1 s after each hit, on top of the
                        // count-based wait.
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            // After all hits, 1.2 s passes before idle and pooling of the dash effect.
            yield return new WaitForSeconds(1.2f);
            SetIdleAnimation(isPlayer);
            ReturnEffectToPool(isPlayer, BraveS);

        } else if (job == "mage") {
            SendComboAnalytic("Mana Impact", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_32010");
            GameObject ManaImpactCasr;
            ManaImpactCasr = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ManaImpact", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_MANAIMPACT,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_MANAIMPACT,0f));
			}
            // The effect is first aimed at the attack point, then turned 90 degrees back around y;
            // this is the same for both sides.
            ManaImpactCasr.transform.LookAt(Attack_pos);
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.0f, "Combo_A");
                ManaImpactCasr.transform.localEulerAngles = new Vector3(0, (ManaImpactCasr.transform.localEulerAngles.y - 90), 0);
            } else {
                caster_as_Monster.SelectActionMode(2, 0.0f, "Combo_A");
                ManaImpactCasr.transform.localEulerAngles = new Vector3(0, (ManaImpactCasr.transform.localEulerAngles.y - 90), 0);
            }

            // 1.5 s of cast time passes before any damage is calculated or applied.
            yield return new WaitForSeconds(1.5f);

            int damage = 0;
            bool isDrop = true;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);

                // A count of 0 gives one hit at once. Otherwise volleys repeat every 0.1 s while
                // the count stays above zero, with no camera shake between them.
                if (caster_as_Player.currentMultiDamageHit == 0) {
                    target_as_Monster.getHit(0, true);
                } else {
                    while (caster_as_Player.currentMultiDamageHit > 0) {
                        tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                        foreach (Monster_Action m in tempTarget) {
                            m.getHit(0, isDrop);
                        }
                        isDrop = false;
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                if (caster_as_Monster.currentMultiDamageHit == 0) {
                    target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                } else {
                    while (caster_as_Monster.currentMultiDamageHit > 0) {
                        damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                        target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                        isDrop = false;
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            // A single field-of-view punch after all volleys, then idle, then 2 s more before the
            // effect is pooled.
            StartCoroutine(ShakeCamera());
            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(2f);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { ManaImpactCasr });
        } else if (job == "thief") {
            SendComboAnalytic("Blade Dance", isPlayer);
            SetCalculateElementDamage(isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_33010");
            GameObject Blade_Start = null, Blade_End = null;
            // Holds one slash effect per hit, indexed by hits left minus one, so the hit count
            // must stay between 1 and 4.
            GameObject[] Atkeffect = new GameObject[4];

            Blade_Start = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "BladeDance_Start_" + current_element + "", caster.transform.position);
			StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_BLADEDANCE01,0f));
            if (isPlayer) {
                // The start clip is chosen and idle requested at once; the caster is hidden for
                // most of the combo anyway.
                caster_as_Player.SelectActionMode(0, 0.1f, "Combo_A_Start");
                caster_as_Player.SetCharacterIdelAnimation();
            } else {
                caster_as_Monster.SelectActionMode(0, 0.1f, "Combo_A_Start");
                caster_as_Monster.SetCharacterIdelAnimation();
            }

            Vector3 tempPos = caster.transform.position;
            Vector3 tempScale = caster.transform.localScale;

            yield return new WaitForSeconds(0.35f);

            // Two quick blinks, then the caster is hidden at scale zero for the whole volley.
            for (int i = 0; i < 2; i++) {
                caster.transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(0.02f);
                caster.transform.localScale = tempScale;
                yield return new WaitForSeconds(0.02f);
            }

            caster.transform.localScale = Vector3.zero;
            // The target's number is recorded here so the loop can stop early if the player's
            // selection moves to another monster.
            int oldMonster = 0;

            if (isPlayer) {
                oldMonster = target_as_Monster.number;
            }

            yield return new WaitForSeconds(0.03f);

            int damage = 0;
            bool isDrop = true;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);

                // There is no single-hit path here. With a count of 0 the loop is skipped, and no
                // slashes play.
                while (caster_as_Player.currentMultiDamageHit > 0) {
                    Atkeffect[caster_as_Player.currentMultiDamageHit - 1] = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "_1", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
					if (isPlayer) {
						StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
					} else {
						StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
					}
                    tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                    foreach (Monster_Action m in tempTarget) {
                        m.getHit(0, isDrop);
                    }
                    isDrop = false;

                    StartCoroutine(ShakeCamera());

                    // When the first monster is no longer the selected one, the count is forced to
                    // 0 so the loop ends after this slash.
                    if (oldMonster != caster_as_Player.Monster.number) {
                        caster_as_Player.currentMultiDamageHit = 0;
                    }

                    yield return new WaitForSeconds(0.26f);
                }

            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);

                while (caster_as_Monster.currentMultiDamageHit > 0) {
                    Atkeffect[caster_as_Monster.currentMultiDamageHit - 1] = CreateEffectWhenAttack(isPlayer, "Thief/Attack", "Thief_atk_" + current_element + "_1", new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
					if (isPlayer) {
						StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
					} else {
						StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.ATK_SLASH,0f));
					}
                    damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                    target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                    isDrop = false;

                    StartCoroutine(ShakeCamera());

                    // For a bot, the loop is ended once the player character has no hit points
                    // left.
                    if (target_as_Player.currentHitPoint <= 0) {
                        caster_as_Monster.currentMultiDamageHit = 0;
                    }
                    yield return new WaitForSeconds(0.26f);
                }
            }

            if (isPlayer) {
                caster_as_Player.SelectActionMode(0, 0.1f, "Combo_A_End");
            } else {
                caster_as_Monster.SelectActionMode(0, 0.1f, "Combo_A_End");
            }

            yield return new WaitForSeconds(0.02f);

            // The caster is put back at its saved position before the end effect, so that effect
            // spawns at home.
            caster.transform.position = tempPos;

            Blade_End = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "BladeDance_End_" + current_element + "", caster.transform.position);
			StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_BLADEDANCE02,0f));
            // Two blinks end on the saved scale, which makes the hidden caster visible again.
            for (int i = 0; i < 2; i++) {
                caster.transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(0.02f);
                caster.transform.localScale = tempScale;
                yield return new WaitForSeconds(0.02f);
            }

            caster.transform.position = tempScale;
            caster.transform.position = tempPos;

            yield return new WaitForSeconds(0.35f);

            SetIdleAnimation(isPlayer);
            // The list includes unused Atkeffect slots, which stay null when there were fewer than
            // four slashes.
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { Blade_Start, Blade_End, Atkeffect[0], Atkeffect[1], Atkeffect[2], Atkeffect[3] });
        } else if (job == "ranger") {
            SendComboAnalytic("Deadly Crop", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_34010");
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_A");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_A");
            }
            yield return new WaitForSeconds(0.35f);

            int side;

            if (isPlayer) {
                side = 1;
            } else {
                side = -1;
            }
            // Joint the grenade is held by; the grenade is reattached to it once more before the
            // throw.
            var weaponJt = caster.transform.Find("WeaponJt");
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_DEADLYCROP01,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_DEADLYCROP01,0f));
			}
            // Instantiated from Resources and destroyed at the end of the combo; it never passes
            // through the effect pool.
            GameObject Grenade = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/Ranger_Grenade", typeof(GameObject)));
            Grenade.transform.parent = weaponJt;
            Grenade.transform.localScale = new Vector3(1f, 1f, 1f);
            Grenade.transform.localPosition = new Vector3(0f, -0.017f, 0f);
            Grenade.transform.localEulerAngles = new Vector3(0, 180, 180);
            if (isPlayer) {
                // The name carries the target monster's number, or 0 when the bot throws at the
                // player.
                Grenade.name = "Grenade" + target_as_Monster.number;
            } else {
                Grenade.name = "Grenade0";
            }


            yield return new WaitForSeconds(0.8f);
            // Detached for a toss: 0.7 up over 0.12 s, then 0.7 down after a 0.14 s delay, both in
            // world space. It lands back where it started.
            Grenade.transform.parent = null;
            iTween.MoveBy(Grenade, iTween.Hash("y", 0.7f, "time", 0.12f, "easetype", iTween.EaseType.easeOutQuad, "space", "world"));
            iTween.MoveBy(Grenade, iTween.Hash("y", -0.7f, "time", 0.12f, "easetype", iTween.EaseType.easeInQuad, "delay", 0.14f, "space", "world"));


            yield return new WaitForSeconds(0.3f);

            // Reattached to the weapon joint so it follows the hand again until the throw.
            Grenade.transform.parent = weaponJt;

            yield return new WaitForSeconds(0.755f);
            // The first child is the visible part: the parent slides toward the target while the
            // child arcs and spins.
            GameObject subGrenade = Grenade.transform.GetChild(0).gameObject;
            // The throw lands 1.5 units short of the target on the caster's side. Example: a
            // target at x 6 gives x 4.5 for the player and 7.5 for a bot.
            iTween.MoveTo(Grenade, iTween.Hash("x", target.transform.position.x - 1.5f * side, "z", target.transform.position.z, "time", 0.6f, "easetype", iTween.EaseType.easeOutQuad));
            // The child rises 0.5, falls 1.79 with a bounce after 0.21 s, and is set to y 0.1 at
            // 0.61 s, ending on the ground as the throw finishes.
            iTween.MoveBy(subGrenade, iTween.Hash("y", 0.5f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "space", "world"));
            iTween.MoveBy(subGrenade, iTween.Hash("y", -1.79f, "time", 0.4f, "delay", 0.21f, "easetype", iTween.EaseType.easeOutBounce, "space", "world"));
            iTween.MoveTo(subGrenade, iTween.Hash("y", 0.1f, "time", 0.1f, "delay", 0.61f));
            iTween.RotateTo(subGrenade, iTween.Hash("rotation", new Vector3(0, 90, 180), "time", 0.62f, "easetype", "linear"));

            // Detached right after the tweens start, so the caster's animation no longer moves it
            // during the throw.
            Grenade.transform.parent = null;

            yield return new WaitForSeconds(0.63f);

            // No getHit is called here. Landing only flags the target with haveBomb and runs the
            // damage calculation.
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                target_as_Monster.haveBomb = true;
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                target_as_Player.haveBomb = true;
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }

            yield return new WaitForSeconds(0.35f);
            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(1.8f);

            // The null check covers the case where the grenade was already destroyed, since a
            // destroyed Unity object compares equal to null.
            if (Grenade != null) {
                Destroy(Grenade);
            }
        }
    }
    /// <summary>
    /// Slot B combos are buffs. Each hands its effect to the caster through SetExtraParticle and
    /// runs the damage calculation without applying any hit here.
    /// </summary>
    public IEnumerator Character_ComboB(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {

        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        // Same attack point and instant flat turn as Character_ComboA.
        Vector3 Attack_pos = new Vector3(target.transform.position.x - target.transform.localScale.x / 25, caster.transform.position.y, target.transform.position.z);
        iTween.LookTo(caster, new Vector3(Attack_pos.x, 0, Attack_pos.z), 0.0f);

        if (job == "warrior") {
            SendComboAnalytic("Impenetrable Wall", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_31020");
            GameObject ImpeEffect;
            ImpeEffect = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "ImpenetrableWall_combobuff", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_IMPENETRABLEWALL01,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_IMPENETRABLEWALL01,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_C");
                // The buff effect goes to the caster through SetExtraParticle, which is why this
                // branch never returns it to the pool.
                caster_as_Player.SetExtraParticle(true, ImpeEffect);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_C");
                caster_as_Monster.SetExtraParticle(true, ImpeEffect);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }
            yield return new WaitForSeconds(1.5f);
            SetIdleAnimation(isPlayer);
        } else if (job == "mage") {
            SendComboAnalytic("Mana Shield", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_32020");
            GameObject ManaShield;
            ManaShield = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ManaShield_combobuff", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_MANASHIELD,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_MANASHIELD,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_B");
                caster_as_Player.SetExtraParticle(true, ManaShield);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_B");
                caster_as_Monster.SetExtraParticle(true, ManaShield);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }
            yield return new WaitForSeconds(2.75f);
            SetIdleAnimation(isPlayer);

        } else if (job == "thief") {
            SendComboAnalytic("Concentration", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_33020");
            // The buff appears at a small offset from the chest joint, converted from that joint's
            // local space to world space.
            Vector3 extraPosition = caster.transform.Find("RootJt/BodyJt/ChestJt").TransformPoint(0.000f, 0.027f, 0.005f);
            GameObject Concentration_Buff = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "Concentration_combobuff", extraPosition);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_CONCENTRATION,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_CONCENTRATION,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_B");
                caster_as_Player.SetExtraParticle(true, Concentration_Buff);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_B");
                caster_as_Monster.SetExtraParticle(true, Concentration_Buff);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }
            yield return new WaitForSeconds(1.3f);
            SetIdleAnimation(isPlayer);   
        } else if (job == "ranger") {
            SendComboAnalytic("Healing Wind", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_34020");
            // Healing Wind first plays a wind effect and, 1 s later, a point effect that becomes
            // the caster's buff particle.
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_B");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_B");
            }
            GameObject HealingWind;
            HealingWind = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "HealingWind_Wind", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_HEALINGWIND,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_HEALINGWIND,0f));
			}
            yield return new WaitForSeconds(1f);
            GameObject Point;
            Point = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "HealingWind_Point_combobuff", caster.transform.position);
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(true, Point);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SetExtraParticle(true, Point);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }

            yield return new WaitForSeconds(1f);
            SetIdleAnimation(isPlayer);   
            yield return new WaitForSeconds(4f);
            // Only the wind effect is pooled, 4 s after idle. The point effect stays with the
            // caster through SetExtraParticle.
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { HealingWind });
        }
    }

    public IEnumerator Character_ComboC(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {

        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        // Titan Slash turns element damage back on, aims at the same offset point as slot A,
        // charges on the weapon, sends a wave and an impact, then hits every monster returned
        // once.
        if (job == "warrior") {
            SendComboAnalytic("Titan Slash", isPlayer);           
            SetCalculateElementDamage(isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_31030");
            Vector3 Attack_pos = new Vector3(target.transform.position.x - target.transform.localScale.x / 25, caster.transform.position.y, target.transform.position.z);
            iTween.LookTo(caster, Attack_pos, 0.0f);
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_B");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_B");
            }
            yield return new WaitForSeconds(0.2f);

            if (isPlayer) {
                // For the player only, the camera rises 1.3 over 0.45 s and drops 1.3 over 0.4 s
                // 0.6 s later, so it ends where it began.
                iTween.MoveBy(Camera.main.gameObject, iTween.Hash("y", 1.3f, "time", 0.45f, "easetype", iTween.EaseType.easeOutQuad));
            }
            yield return new WaitForSeconds(0.3f);
            GameObject TS_Charge = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "Titan_Slash_" + current_element + "_Charge", caster.transform.position);
            // The charge effect is parented to the weapon joint at local zero so it follows the
            // swing.
            TS_Charge.transform.parent = caster.transform.Find("WeaponJt");
            TS_Charge.transform.localPosition = new Vector3(0, 0, 0);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_TITANSLASH,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_TITANSLASH,0f));
			}
            yield return new WaitForSeconds(0.3f);

            if (isPlayer) {
                iTween.MoveBy(Camera.main.gameObject, iTween.Hash("y", -1.3f, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad));
            }
            yield return new WaitForSeconds(0.4f);
            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.5f);
            GameObject TS_Wave = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "Titan_Slash_" + current_element + "_Wave", caster.transform.position);
            TS_Wave.transform.LookAt(Attack_pos);
            if (isPlayer) {
                // The wave is aimed at the attack point, then turned 90 degrees back around y;
                // both branches apply the same turn.
                TS_Wave.transform.localEulerAngles = new Vector3(TS_Wave.transform.localEulerAngles.x, (TS_Wave.transform.localEulerAngles.y - 90), TS_Wave.transform.localEulerAngles.z);
            } else {
                TS_Wave.transform.localEulerAngles = new Vector3(TS_Wave.transform.localEulerAngles.x, (TS_Wave.transform.localEulerAngles.y - 90), TS_Wave.transform.localEulerAngles.z);
            }

            yield return new WaitForSeconds(0.5f);

            GameObject TS_Impact = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "Titan_Slash_" + current_element + "_Impact", Attack_pos);
            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.8f, 0.8f, 0f), 0.3f);

            yield return new WaitForSeconds(0.28f);


            int damage = 0;


            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                // A single damage call and a single pass of hits, with no multi-hit loop.
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                foreach (Monster_Action m in tempTarget) {
                    m.getHit(0);
                }
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());

            yield return new WaitForSeconds(1.2f);
            // resetCam runs 1.2 s after the hit to bring the camera back to its stored pose.
            resetCam();

            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(1.5f);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { TS_Charge, TS_Wave, TS_Impact });

            /*	MageCombo
             *  32030
            */

        } else if (job == "mage") {

            SendComboAnalytic("Elemental Blast", isPlayer);
            // Elemental Blast turns element damage on, then picks one effect, sound and shake per
            // element. Its hits repeat every 0.4 s while the hit count stays above zero.
            SetCalculateElementDamage(isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_32030");
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_C");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_C");
            }

            yield return new WaitForSeconds(1f);

            GameObject elementBlast = null;
            // The blast is centred on the target at the caster's height, without the slot-A
            // offset.
            Vector3 Attack_pos = new Vector3(target.transform.position.x, caster.transform.position.y, target.transform.position.z);

            // The element is lower-cased here, unlike the basic mage attack. Each element has its
            // own shake strength and length, and light and fire wait before shaking. An unknown
            // element leaves elementBlast null and skips straight to damage.
            if (current_element.ToLower() == "wind") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_wind", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_WIND,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_WIND,0f));
				}
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.1f, 0.1f, 0f), 3.0f);
                yield return new WaitForSeconds(0.6f);
            } else if (current_element.ToLower() == "earth") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_earth", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_EARTH,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_EARTH,0f));
				}
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.6f, 0.8f, 0.6f), 1.5f);
                yield return new WaitForSeconds(0.3f);
            } else if (current_element.ToLower() == "dark") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_dark", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_DARK,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_DARK,0f));
				}
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.1f, 0.15f, 0.1f), 3.1f);
                yield return new WaitForSeconds(0.3f);
            } else if (current_element.ToLower() == "light") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_light", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_LIGHT,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_LIGHT,0f));
				}
                yield return new WaitForSeconds(0.5f);
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.1f, 0.15f, 0.1f), 3.6f);
                yield return new WaitForSeconds(0.3f);
            } else if (current_element.ToLower() == "fire") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_fire", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_FIRE,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_FIRE,0f));
				}
                yield return new WaitForSeconds(0.7f);
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.6f, 0.7f, 0.6f), 2.3f);
                yield return new WaitForSeconds(0.3f);
            } else if (current_element.ToLower() == "water") {

                elementBlast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "ElementalBlast_water", Attack_pos);
                if (!isPlayer) {
                    elementBlast.transform.eulerAngles = new Vector3(0, 180, 0);
                }
				if (isPlayer) {
					StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_WATER,0f));
				} else {
					StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_ELEMENTAL_WATER,0f));
				}
                ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.2f, 0.1f, 0.2f), 2.6f);
                yield return new WaitForSeconds(0.3f);
            }

            int damage = 0;
            bool isDrop = true;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);

                // A count already at 0 skips the loop, so no monster is hit in that case.
                while (caster_as_Player.currentMultiDamageHit > 0) {
                    tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                    foreach (Monster_Action m in tempTarget) {
                        m.getHit(0, isDrop);
                    }
                    isDrop = false;
                    yield return new WaitForSeconds(0.4f);
                }
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);

                while (caster_as_Monster.currentMultiDamageHit > 0) {
                    damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                    target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                    isDrop = false;
                    yield return new WaitForSeconds(0.4f);
                }
            }
            // After the last hit, 0.84 s passes before idle. The blast is pooled 2 s later and the
            // camera reset 1 s after that.
            yield return new WaitForSeconds(0.84f);

            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(2f);
            ReturnEffectToPool(isPlayer, elementBlast);
            yield return new WaitForSeconds(1f);
            resetCam();
        } else if (job == "thief") {


            SendComboAnalytic("Venom Dart", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_33030");
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_C");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_C");
            }

            yield return new WaitForSeconds(0.5f);
           
            Vector3 DartPosition;
            if (GetCasterSex(isPlayer) == "male") {
                DartPosition = new Vector3(caster.transform.position.x, caster.transform.position.y, caster.transform.position.z);
            } else {
                DartPosition = new Vector3(caster.transform.position.x, caster.transform.position.y, caster.transform.position.z);
            }
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_VENOMDART,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_VENOMDART,0f));
			}
            // The dart appears at the caster's position, is aimed at the target and turned 90
            // degrees back around y.
            GameObject Dart = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "Venom_Dart_Throw", DartPosition);
            Dart.transform.LookAt(target.transform.position);
            if (isPlayer) {
                Dart.transform.localEulerAngles = new Vector3(Dart.transform.localEulerAngles.x, Dart.transform.localEulerAngles.y - 90, Dart.transform.localEulerAngles.z);
            } else {
                Dart.transform.localEulerAngles = new Vector3(Dart.transform.localEulerAngles.x, Dart.transform.localEulerAngles.y - 90, Dart.transform.localEulerAngles.z);
            }
            yield return new WaitForSeconds(0.25f);

            // The smoke hits 0.25 s after the throw, one unit above the target's position.
            GameObject Smoke = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "Venom_Dart_Smoke", new Vector3(target.transform.position.x, target.transform.position.y + 1f, target.transform.position.z));

            int damage = 0;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                // One damage call, then one hit.
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                target_as_Monster.getHit(0);
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());

            yield return new WaitForSeconds(1.5f);
            SetIdleAnimation(isPlayer);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { Dart, Smoke });

            /*	RangerCombo
             *  34030
            */

        } else if (job == "ranger") {

            SendComboAnalytic("Sky Shooter", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_34030");
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_C");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_C");
            }
            yield return new WaitForSeconds(0.8f);
            // The upward shot starts at the shield joint; a missing joint makes Find return null
            // and reading position throws.
            GameObject Shoot_up = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "SkyShooter_UP", caster.transform.Find("ShieldJt").position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_SKYSHOOTER,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_SKYSHOOTER,0f));
			}
            yield return new WaitForSeconds(1.2f);
            GameObject Shoot_down = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "SkyShooter_DOWN", target.transform.position);

            yield return new WaitForSeconds(0.25f);

            // A 2 s shake with quint easing, subject to the same player-side guard as every other
            // shake.
            ShakeCameraWithTweenAndHash(isPlayer, Camera.main.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "time", 2.0f, "easetype", iTween.EaseType.easeInOutQuint));

            int damage = 0;
            bool isDrop = true;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);

                // Each volley aims at the player's currently selected monster rather than the
                // original target. It then moves the selection forward by a random step, so later
                // volleys can land on other monsters.
                while (caster_as_Player.currentMultiDamageHit > 0) {
                    tempTarget = damage_controller.Calculate_Player_Damage(attackId, caster_as_Player.Monster);
                    foreach (Monster_Action m in tempTarget) {
                        m.getHit(0, isDrop);
                    }
                    isDrop = false;
                    // Random.Range with ints returns 0 to remainingMonsters - 1. Example: with 3
                    // monsters left the step is 0, 1 or 2, and CheckSelectMonster then settles the
                    // selection.
                    int time = Random.Range(0, caster_as_Player.remainingMonsters);
                    caster_as_Player.selectMon = caster_as_Player.selectMon + time;
                    caster_as_Player.CheckSelectMonster();
                    yield return new WaitForSeconds(0.2f);
                }
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);

                while (caster_as_Monster.currentMultiDamageHit > 0) {
                    damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                    target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
                    isDrop = false;
                    yield return new WaitForSeconds(0.2f);
                }
            }


            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(3f);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { Shoot_up, Shoot_down });
        }
    }

    public IEnumerator Character_ComboD(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {

        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        // Brave Sacrifice hurts the caster for ownDamageHitPoint as the damage is calculated, then
        // hits the target 1.25 s later.
        if (job == "warrior") {
            SendComboAnalytic("Brave Sacrifice", isPlayer);   
            CreateComboTab().text = "" + Localization.Get("skill_name_31040");
            Vector3 Attack_pos = new Vector3(target.transform.position.x - target.transform.localScale.x / 25, caster.transform.position.y, target.transform.position.z);
            iTween.LookTo(caster, Attack_pos, 0.0f);
            GameObject BraveS = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "BraveSacrifice", caster.transform.position);
            BraveS.transform.LookAt(Attack_pos);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_BRAVESACRIFICE,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_BRAVESACRIFICE,0f));
			}
            if (isPlayer) {
                BraveS.transform.localEulerAngles = new Vector3(BraveS.transform.localEulerAngles.x, (BraveS.transform.localEulerAngles.y - 90), BraveS.transform.localEulerAngles.z);
            } else {
                BraveS.transform.localEulerAngles = new Vector3(BraveS.transform.localEulerAngles.x, (BraveS.transform.localEulerAngles.y - 90), BraveS.transform.localEulerAngles.z);
            }

            int damage = 0;
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_D");
                caster_as_Player.SetExtraParticle(false, null);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                // The player passes the negated ownDamageHitPoint to getHitFromEffect, while the
                // bot passes it unchanged. Either value is read right after the damage call above.
                caster_as_Player.getHitFromEffect((int)(caster_as_Player.ownDamageHitPoint * -1));

            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_D");
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                caster_as_Monster.getHitFromEffect(caster_as_Monster.ownDamageHitPoint);
            }

            yield return new WaitForSeconds(1.25f);

            if (isPlayer) {
                target_as_Monster.getHit(0);
            } else {
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());

            yield return new WaitForSeconds(1.2f);

            SetIdleAnimation(isPlayer);
            ReturnEffectToPool(isPlayer, BraveS);
            /*	MageCombo
             *  32040
            */

        } else if (job == "mage") {

            SendComboAnalytic("Dark Ritual", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_32040");
            // Dark Ritual places one effect on the caster and one on the target, then waits 2.8 s
            // before calculating damage and hitting once.
            GameObject DR_Cast = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "DarkRitual_Cast", caster.transform.position);
            GameObject DR_Target = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "DarkRitual_Target", target.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_DARKRITUAL,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_DARKRITUAL,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_D");
            } else {


                // Only the bot's cast effect is turned 180 around y; the target effect keeps its
                // pooled rotation on both sides.
                DR_Cast.transform.localEulerAngles = new Vector3(0, 180, 0);


                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_D");
            }

            yield return new WaitForSeconds(2.8f);


            int damage = 0;
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                target_as_Monster.getHit(0);
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }
            StartCoroutine(ShakeCamera());
            yield return new WaitForSeconds(0.45f);

            SetIdleAnimation(isPlayer);

            yield return new WaitForSeconds(1.5f);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { DR_Cast, DR_Target });
        } else if (job == "thief") {

            SendComboAnalytic("Armor Pierce", isPlayer);   
            CreateComboTab().text = "" + Localization.Get("skill_name_33040");
            string skillGenderText;
            // The cast effect is chosen by gender. Only the male version is aimed at the target
            // and then turned 90 degrees back around y; the female version keeps its LookAt
            // facing.
            if (GetCasterSex(isPlayer) == "male") {
                skillGenderText = "ArmorPierce_Male_Cast";
            } else {
                skillGenderText = "ArmorPierce_Female_Cast";
            }

            GameObject ArmorPierceCast = CreateEffectWhenAttack(isPlayer, "Thief/Combo", skillGenderText, caster.transform.position);
            ArmorPierceCast.transform.LookAt(target.transform.position);
            if (isPlayer) {
                if (GetCasterSex(isPlayer) == "male") {
                    ArmorPierceCast.transform.localEulerAngles = new Vector3(ArmorPierceCast.transform.localEulerAngles.x, (ArmorPierceCast.transform.localEulerAngles.y - 90), ArmorPierceCast.transform.localEulerAngles.z);
                }
            } else {
                if (GetCasterSex(isPlayer) == "male") {
                    ArmorPierceCast.transform.localEulerAngles = new Vector3(ArmorPierceCast.transform.localEulerAngles.x, (ArmorPierceCast.transform.localEulerAngles.y - 90), ArmorPierceCast.transform.localEulerAngles.z);
                }
            }

            GameObject ArmorPierceTarget = CreateEffectWhenAttack(isPlayer, "Thief/Combo", "ArmorPierce_Target", target.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_ARMORPIERCE,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_ARMORPIERCE,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_D");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_D");
            }

            yield return new WaitForSeconds(1.2f);

            int damage = 0;
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(false, null);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                target_as_Monster.getHit(0);
            } else {
                caster_as_Monster.SetExtraParticle(false, null);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }

            // A sharp 1.5 unit shake lasting 0.12 s right after the hit.
            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(1.5f, 1.5f, 0f), 0.12f);
            yield return new WaitForSeconds(0.5f);


            SetIdleAnimation(isPlayer);
            yield return new WaitForSeconds(1f);
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { ArmorPierceCast, ArmorPierceTarget });

            /*	RangerCombo
             *  34040
            */

        } else if (job == "ranger") {

            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_D");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_D");
            }
            string subCurrentComboId;
            if (isPlayer) {
                // The element code is the two characters before the last one of the combo id.
                // Example: "34071" has length 5, so Substring(2, 2) gives "07", which maps to
                // water and, since 7 > 6, to Elemental Fury.
                subCurrentComboId = attackId.Substring(attackId.Length - 3, 2);
            } else {
                string comboId = caster_as_Monster.Attack_id[int.Parse(attackId)];
                subCurrentComboId = comboId.Substring(comboId.Length - 3, 2);
            }
            string element_name = string.Empty;

            // Codes 01 to 06 and 07 to 12 map to the same six elements in the same order. Any
            // other code leaves element_name empty, so the effect name below has nothing between
            // its underscores.
            if (subCurrentComboId == "01" || subCurrentComboId == "07") {

                element_name = "water";

            } else if (subCurrentComboId == "02" || subCurrentComboId == "08") {

                element_name = "earth";

            } else if (subCurrentComboId == "03" || subCurrentComboId == "09") {

                element_name = "wind";

            } else if (subCurrentComboId == "04" || subCurrentComboId == "10") {

                element_name = "fire";

            } else if (subCurrentComboId == "05" || subCurrentComboId == "11") {

                element_name = "dark";

            } else if (subCurrentComboId == "06" || subCurrentComboId == "12") {

                element_name = "light";

            }
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_ELEMENTALOATH,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_ELEMENTALOATH,0f));
			}
            GameObject elementEffect;
            // int.Parse reads "07" as 7: codes above 6 play Elemental Fury, the rest Elemental
            // Oath. A non-numeric code throws here.
            if (int.Parse(subCurrentComboId) > 6) {
                SendComboAnalytic("Elemental Fury", isPlayer);
                CreateComboTab().text = "" + Localization.Get("skill_name_34060");
                elementEffect = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "ElementFury_" + element_name + "_combobuff", caster.transform.position);
            } else {
                SendComboAnalytic("Elemental Oath", isPlayer);
                CreateComboTab().text = "" + Localization.Get("skill_name_34070");
                elementEffect = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "ElementOath_" + element_name + "_combobuff", caster.transform.position);
            }

            // The buff effect goes to the caster through SetExtraParticle and is not pooled here;
            // the caster goes idle after 1.9 s.
            if (isPlayer) {
                caster_as_Player.SetExtraParticle(true, elementEffect);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SetExtraParticle(true, elementEffect);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);                                
            }

            yield return new WaitForSeconds(1.9f);

            SetIdleAnimation(isPlayer);
        }
    }

    public IEnumerator Character_ComboE(GameObject caster, GameObject target, bool isPlayer, string attackId, string current_element) {

        GetCasterAndTargetComponent(isPlayer, caster, target);
        string job = GetCasterJob(isPlayer);

        if (job == "warrior") {
            SendComboAnalytic("Raging Bull", isPlayer);            
            CreateComboTab().text = "" + Localization.Get("skill_name_31050");
            GameObject RG_Buff = CreateEffectWhenAttack(isPlayer, "Warrior/Combo", "RagingBull_combobuff", caster.transform.position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_RAGINGBULL,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.CBWR_RAGINGBULL,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E");
                caster_as_Player.SetExtraParticle(true, RG_Buff);
                // Raging Bull clears the caster's buffs before the damage call, so that call sees
                // no prior buffs. 1.2 s later it heals by ownDamageHitPoint.
                caster_as_Player.buff_controller.ClearBuffAfterEndBattle();
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E");
                caster_as_Monster.SetExtraParticle(true, RG_Buff);
                caster_as_Monster.buff_controller.ClearBuffAfterEndBattle();
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }
            yield return new WaitForSeconds(1.2f);

            if (isPlayer) {
                // The player heals through RegenHP and the bot through getHealEffect, each with
                // the ownDamageHitPoint left by the damage call.
                caster_as_Player.RegenHP(caster_as_Player.ownDamageHitPoint);
            } else {
                caster_as_Monster.getHealEffect(caster_as_Monster.ownDamageHitPoint);
            }
            ShakeCameraWithTween(isPlayer, Camera.main.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 1.2f);

            yield return new WaitForSeconds(1.3f);
            SetIdleAnimation(isPlayer);

        } else if (job == "mage") {

            SendComboAnalytic("Amplify Damage", isPlayer);
            CreateComboTab().text = "" + Localization.Get("skill_name_32050");
            int buffCount = 0;
            int maxStack = 0;
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_AMPLIFYDAMAGE,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.MACB_AMPLIFYDAMAGE,0f));
			}
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E");
                // The stack count is the smaller of the buff counts in lists 1 and 2. Example: 3
                // and 2 give 2. maxStack is read from the first list-1 buff only when a count
                // exists, because FindBuffDataWithList's result indexes _buffDataList directly.
                buffCount = Mathf.Min(caster_as_Player.buff_controller.GetBuffDataCountWithList(1), caster_as_Player.buff_controller.GetBuffDataCountWithList(2));
                if (buffCount > 0) {
                    maxStack = caster_as_Player.buff_controller._buffDataList[caster_as_Player.buff_controller.FindBuffDataWithList(1)]._max_stack;
                }
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E");
                buffCount = Mathf.Min(caster_as_Monster.buff_controller.GetBuffDataCountWithList(1), caster_as_Monster.buff_controller.GetBuffDataCountWithList(2));
                if (buffCount > 0) {
                    maxStack = caster_as_Monster.buff_controller._buffDataList[caster_as_Monster.buff_controller.FindBuffDataWithList(1)]._max_stack;
                }
            }

            // Both branches spawn the same AmplifyDamage_combobuff effect and hand it to the
            // caster; the damage calculation follows in either case.
            if (buffCount == 0) {
                GameObject AmplifyDamage = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "AmplifyDamage_combobuff", caster.transform.position);

                if (isPlayer) {
                    caster_as_Player.SetExtraParticle(true, AmplifyDamage);
                } else {
                    caster_as_Monster.SetExtraParticle(true, AmplifyDamage);
                }
            } else {
                GameObject AmplifyDamageStack = CreateEffectWhenAttack(isPlayer, "Mage/Combo", "AmplifyDamage_combobuff", caster.transform.position);
                int num = buffCount;
                if (num < maxStack) {
                    num += 1;
                }

                if (isPlayer) {
                    caster_as_Player.SetExtraParticle(true, AmplifyDamageStack);
                } else {
                    caster_as_Monster.SetExtraParticle(true, AmplifyDamageStack);
                }
            }

            if (isPlayer) {
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
            } else {
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
            }

            yield return new WaitForSeconds(2f);
            SetIdleAnimation(isPlayer);

        } else if (job == "thief") {
            SendComboAnalytic("Shadow Step", isPlayer);            
            CreateComboTab().text = "" + Localization.Get("skill_name_33050");
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_SHADOWSTEP01,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.THCB_SHADOWSTEP01,0f));
			}
            if (isPlayer) {
                // The start clip is followed at once by the loop clip in mode 3. The caster holds
                // that loop for currentComboDuration, which is read after the damage call has run,
                // and then plays the end clip.
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E_Start");
                caster_as_Player.SelectActionMode(3, 0.1f, "Combo_E_Loop");
                caster_as_Player.SetExtraParticle(false, null);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                yield return new WaitForSeconds(caster_as_Player.currentComboDuration);
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E_End");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E_Start");
                caster_as_Monster.SelectActionMode(3, 0.1f, "Combo_E_Loop");
                caster_as_Monster.SetExtraParticle(false, null);
                damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                yield return new WaitForSeconds(caster_as_Monster.currentComboDuration);
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E_End");
            }
            SetIdleAnimation(isPlayer);

        } else if (job == "ranger") {
            SendComboAnalytic("Empower Shot", isPlayer);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_EMPOWERSHOT01,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_EMPOWERSHOT01,0f));
			}
			// The charging loop sound starts here with a 3 s argument and is stopped by the false
			// call once the charge duration has passed.
			StartCoroutine (SoundManager.PlaySFX_Loop (Game_Sound_Manager.AudioIndex.LOOP_CHARGING,true,3.0f));
            CreateComboTab().text = "" + Localization.Get("skill_name_34050");
            if (isPlayer) {
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E_Start");
                caster_as_Player.SelectActionMode(3, 0.1f, "Combo_E_Loop");
            } else {
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E_Start");
                caster_as_Monster.SelectActionMode(3, 0.1f, "Combo_E_Loop");
            }
            yield return new WaitForSeconds(1.5f);
            // The charging glow appears at the shield joint 1.5 s into the loop and becomes the
            // caster's buff particle before the damage call.
            GameObject Charging = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "Empower_Arrow_Charging", caster.transform.Find("ShieldJt").position);
            yield return new WaitForSeconds(0.6f);

            int damage = 0;

            if (isPlayer) {
                caster_as_Player.SetExtraParticle(true, Charging);
                damage_controller.Calculate_Player_Damage(attackId, target_as_Monster);
                // The charge lasts currentComboDuration, read after the damage call, before the
                // end clip and the release of the shot.
                yield return new WaitForSeconds(caster_as_Player.currentComboDuration);
                caster_as_Player.SelectActionMode(2, 0.1f, "Combo_E_End");
				StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.LOOP_CHARGING,false,0.0f));
            } else {
                caster_as_Monster.SetExtraParticle(true, Charging);
                damage = damage_controller.Calculate_Monster_Damage(int.Parse(attackId), caster_as_Monster);
                yield return new WaitForSeconds(caster_as_Monster.currentComboDuration);
                caster_as_Monster.SelectActionMode(2, 0.1f, "Combo_E_End");
				StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.LOOP_CHARGING,false,0.0f));
            }

            // The shot starts at the left-hand joint, the same path the ranger critical arrow
            // uses.
            GameObject Shot = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "Empower_Arrow_Shot", caster.transform.Find("RootJt/BodyJt/ChestJt/LtClavicalJt/LtShoulderJt/LtArmJt/LtHandJt").position);
			if (isPlayer) {
				StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_EMPOWERSHOT02,0f));
			} else {
				StartCoroutine(SoundManager.PlaySFX_Bot_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_EMPOWERSHOT02,0f));
			}
            Shot.transform.LookAt(new Vector3(target.transform.position.x, 1.0f, target.transform.position.z));
            // After the LookAt, MoveBy in iTween's default self space sends the arrow 40 units
            // along its own forward axis and 2 up over 1.5 s.
            iTween.MoveBy(Shot, iTween.Hash("z", 40, "y", 2, "time", 1.5f, "easetype", iTween.EaseType.easeOutSine));
            yield return new WaitForSeconds(0.3f);

            // The explosion and hit come 0.3 s after release, long before the arrow's 1.5 s flight
            // ends.
            GameObject Explode = CreateEffectWhenAttack(isPlayer, "Ranger/Combo", "Empower_Arrow_Explode", target.transform.position);
            StartCoroutine(ShakeCamera());
            if (isPlayer) {
                target_as_Monster.getHit(0);
            } else {
                target_as_Player.getHit(damage, current_element, string.Empty, caster_as_Monster);
            }

            yield return new WaitForSeconds(0.7f);
            SetIdleAnimation(isPlayer);
            // All three effects are pooled together 0.7 s after the hit, right after idle.
            ReturnEffectListToPool(isPlayer, new List<GameObject>() { Charging, Shot, Explode });

		}
	}
}
