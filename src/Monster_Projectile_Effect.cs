using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the visuals and sounds for monster skills. SkillEffect is a coroutine that picks one
/// branch from the skill name and the monster's Monster_name. That branch loads prefabs from
/// Resources, places them relative to the monster, the player or fixed world points, and may shake
/// the main camera. The player and sound manager references it uses are cached once by
/// GetAllComponent.
/// </summary>
public class Monster_Projectile_Effect : MonoBehaviour
{
    /// <summary>
    /// Character_Action found on the object named MainCharacter. SkillEffect reads its transform,
    /// isBlock and characterAttack. ShakeCameraWithTween reads isWinning and remainingMonsters. It
    /// stays null until GetAllComponent has found the player.
    /// </summary>
    private Character_Action player;
    /// <summary>
    /// Overwritten at the start of every SkillEffect call. Because it is a single field, a branch
    /// that reads it after a wait sees whichever monster was passed to the most recent call.
    /// </summary>
    private Transform monster_pos;
    /// <summary>
    /// Cached player.transform, assigned together with player. The honey and gooey splash branches
    /// and Splash_effect read its position at the moment they fire.
    /// </summary>
    private Transform Player_pos;
    /// <summary>
    /// Guard checked at the top of GetAllComponent, so a second run of that coroutine returns at
    /// once instead of searching the scene again.
    /// </summary>
    private bool isGetComponent = false;
    /// <summary>
    /// Assigned only after the MainCharacter wait finishes. Branches that play a sound therefore
    /// depend on GetAllComponent having completed before SkillEffect runs.
    /// </summary>
    private Game_Sound_Manager SoundManager;

    /// <summary>
    /// Runs the lookup as a coroutine, so it can wait across frames until the player object exists
    /// instead of failing on the first frame.
    /// </summary>
    private void Start()
    {
        StartCoroutine(GetAllComponent());
    }

    /// <summary>
    /// Waits until MainCharacter is in the scene, then caches the player, its transform and the
    /// sound manager in that order.
    /// </summary>
    private IEnumerator GetAllComponent()
    {
        if (isGetComponent)
        {
            yield break;
        }

        // WaitUntil re-evaluates the lambda once per frame. GameObject.Find matches only active
        // objects, so an inactive MainCharacter keeps this waiting.
        yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);
        // Searches again because the lambda's result is not kept; the object found here is the one
        // the wait just saw.
        player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
        Player_pos = player.transform;
        // Set before the sound manager lookup, so a rerun is skipped even though that lookup
        // happens after this flag.
        isGetComponent = true;

        // No wait here: an object named Game_Sound_Manager must already be active, or the
        // GetComponent call has no object to run on.
        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
    }

    /// <summary>
    /// Must be started with StartCoroutine. The branches are tested top to bottom and only the
    /// first match runs. Several branches test the skill name alone ("Puke", "Belphegor_Laser",
    /// "Bowling", "WindAttack", "FlashEye", "LayEggs") and so fire for any monster. "fire Seed" and
    /// "Ice Seed" test the monster name alone and fire for any skill. Monster_name picks the
    /// branch, while bone lookups build paths from monster.name, the GameObject's name. The delay
    /// argument is used only by the Puke branch.
    /// </summary>
    public IEnumerator SkillEffect(string skillname, Monster_Action monster, float delay)
    {
        // Captured before any wait, but shared with other running calls as described on the field.
        monster_pos = monster.transform;

        // Matches on skill name only, so any monster using "Puke" gets this sound and effect.
        if (skillname == "Puke")
        {
            // The sound plays at once, and the effect appears only after the caller's delay.
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BRUNO_PUKE);
            yield return new WaitForSeconds(delay);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Puke", typeof(GameObject)));
            // Offset from the monster, e.g. a monster at (0, 0, -10) puts the effect at (-4, 3,
            // -9.5). The new object has no parent, so localPosition is also its world position.
            effect.transform.localPosition = new Vector3(monster_pos.position.x - 4f, monster_pos.position.y + 3f, monster_pos.position.z + 0.5f);
        }
        else if (monster.Monster_name == "Bruno" && skillname == "Attack")
        {
            // Bruno's two attack skills only play a sound; no prefab is spawned.
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BRUNO_ATTACK);
        }
        else if (monster.Monster_name == "Bruno" && skillname == "Fake_Attack")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BRUNO_FAKE);
        }
        else if (skillname == "Belphegor_Laser")
        {
            // Matches any monster whose skill is "Belphegor_Laser". A Belphegor using
            // "Attack_7_Hit" falls through to the later fixed-position branch instead.
            GameObject Msg1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Belphegor_Laser", typeof(GameObject)));
            // Copies the monster's local position. Since the laser has no parent, those values are
            // used as world coordinates.
            Msg1.transform.localPosition = monster.transform.localPosition;
            Msg1.transform.eulerAngles = new Vector3(4.7f, 353f, 5.5f);
        }
        else if (skillname == "Bowling")
        {
            // GameObject.Find with a bare name takes the first active object of that name anywhere
            // in the scene, not necessarily a bone of this monster.
            GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Golem_attack_earth", typeof(GameObject)));
            effect2.transform.parent = GameObject.Find("Rt_Middle01_Jt").transform;
            // Zero local position snaps the earth effect onto the joint, and it stays parented so
            // it follows the joint's animation.
            effect2.transform.localPosition = new Vector3(0, 0, 0);

            // Second stage starts 3.5 s after the first. The first effect is left attached to the
            // joint.
            yield return new WaitForSeconds(3.5f);

            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Doble_Rock_Attack", typeof(GameObject)));
            // Reads monster_pos after the wait, so it reflects the latest SkillEffect call.
            effect.transform.localPosition = monster_pos.position;
        }
        else if (skillname == "WindAttack")
        {
            // The player's position is read after the 2.7 s wait, so the explosion lands where the
            // player is at that moment.
            yield return new WaitForSeconds(2.7f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Wind_explosive", typeof(GameObject)));
            effect.transform.localPosition = player.transform.position;
        }
        else if (skillname == "FlashEye")
        {
            // Scene-wide lookup of Face_Jt, as with the Bowling joint. The flash stays parented to
            // the face, slightly offset from the joint.
            GameObject Msg1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Amber_flash", typeof(GameObject)));
            Msg1.transform.parent = GameObject.Find("Face_Jt").transform;
            Msg1.transform.localPosition = new Vector3(0, -0.015f, 0.03f);
        }
        else if (skillname == "LayEggs")
        {
            // Same attachment as FlashEye, with a 1.2 s lead-in and a different prefab and offset.
            yield return new WaitForSeconds(1.2f);
            GameObject Msg1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Amber_emit", typeof(GameObject)));
            Msg1.transform.parent = GameObject.Find("Face_Jt").transform;
            Msg1.transform.localPosition = new Vector3(0, -0.025f, 0.02f);
        }
        else if (monster.Monster_name == "fire Seed")
        {
            // Reached for any skill of "fire Seed", provided no earlier skill-name branch matched.
            yield return new WaitForSeconds(1f);

            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Fire_Seed_Bomb", typeof(GameObject)));

            // Spawned 1.2 units above the monster, e.g. (1, 0, -10) gives (1, 1.2, -10).
            effect.transform.position = new Vector3(monster.transform.position.x, monster.transform.position.y + 1.2f, monster.transform.position.z);
            effect.transform.localEulerAngles = new Vector3(326.3548f, 236.6834f, 64.29073f);
            // Both children must exist in the prefab. Transform.Find returns null for a missing
            // child, and reading .gameObject from it then throws.
            GameObject Dirt = effect.transform.Find("Dirt").gameObject;
            GameObject Bomb_Seed = effect.transform.Find("Bomb_Seed").gameObject;

            Dirt.transform.localEulerAngles = new Vector3(342.5f, 150f, 69f);

            // The whole effect travels to a fixed world point over 1 s. Meanwhile the seed rises
            // 1.5 over 0.6 s, then drops 7.7 over 0.4 s starting at 0.6 s. Both seed moves end at
            // the 1 s mark with a net vertical move of 1.5 - 7.7 = -6.2, on top of the parent's
            // travel.
            iTween.MoveTo(effect, iTween.Hash("position", new Vector3(-2.2f, 6.250000f, -13.2f), "time", 1, "easetype", iTween.EaseType.easeInQuart));
            iTween.MoveBy(Bomb_Seed, iTween.Hash("y", 1.5f, "time", 0.6f, "Space", "world", "easetype", iTween.EaseType.easeOutCirc));
            iTween.MoveBy(Bomb_Seed, iTween.Hash("y", -7.7f, "time", 0.4f, "delay", 0.6f, "Space", "world", "easetype", iTween.EaseType.easeInQuad));
            // Spins the seed in local space over the same 1 s, so the spin ends with the flight.
            iTween.RotateTo(Bomb_Seed, iTween.Hash("rotation", new Vector3(0f, 260f, 9.6f), "time", 1, "islocal", true, "easetype", iTween.EaseType.easeInQuart));
            // A zero-time move with a 1 s delay snaps the dirt into place just as the seed's
            // motion ends, and the scale-up plays over the next 0.1 s.
            iTween.MoveTo(Dirt, iTween.Hash("position", new Vector3(-0.4775381f, -0.2384640f, -0.3411330f), "islocal", true, "delay", 1, "time", 0));
            iTween.ScaleTo(Dirt, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.1f, "delay", 1));
            // The seed grows to 1.8 over 0.85 s, finishing before it lands at 1 s.
            iTween.ScaleTo(Bomb_Seed, iTween.Hash("scale", new Vector3(1.8f, 1.8f, 1.8f), "time", 0.85f));
        }
        else if (monster.Monster_name == "Ice Seed")
        {
            // Reached for any "Ice Seed" skill. Spawns 0.5 s in, 1 unit above and 0.5 in front
            // (+z) of the monster, with a fixed rotation.
            yield return new WaitForSeconds(0.5f);

            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Seed_ice_attack", typeof(GameObject)));

            effect.transform.position = new Vector3(monster.transform.position.x, monster.transform.position.y + 1f, monster.transform.position.z + 0.5f);
            effect.transform.localEulerAngles = new Vector3(9.8f, -157.5f, 146.5f);
        }
        else if (monster.Monster_name == "Elora" && skillname == "Attack_4_Hit")
        {
            // The spin is placed at a fixed world point and rotation, independent of where Elora
            // stands.
            yield return new WaitForSeconds(0.8f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Elora_spin", typeof(GameObject)));
            effect.transform.localPosition = new Vector3(2.2f, 3.9f, -12.5f);
            effect.transform.localEulerAngles = new Vector3(6.2f, 194f, 138.7f);
        }
        else if (monster.Monster_name == "Hunny Grumpy" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            // Spawned at the origin, then parented to the right hand through a path under the
            // monster's GameObject name. The path must match this rig or Find returns null.
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_Honey_ball", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.parent = GameObject.Find(monster.name + "/RootJt/ChestJt/ShoulderRtJt/ArmRtJt/HandRtJt").transform;
            // Zero local position puts the ball in the hand, where it follows the throw animation
            // while it stays parented.
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            // Held in the hand for 0.8 s before release.
            yield return new WaitForSeconds(0.8f);

            // Clearing the parent keeps the current world position, so the ball starts the linear
            // 0.5 s flight from the hand toward a fixed point.
            effect.transform.parent = null;
            iTween.MoveTo(effect, iTween.Hash("position", new Vector3(-4f, 1, -13), "time", 0.5f, "easetype", iTween.EaseType.linear));

            // Waits 0.48 s, just before the 0.5 s flight ends, then checks isBlock at that moment.
            // The splash at the player's chest height (+1 y) appears only when the player is not
            // blocking.
            yield return new WaitForSeconds(0.48f);

            if (player.isBlock == false)
            {
                GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_Honey_splash", typeof(GameObject)));
                effect02.transform.localPosition = new Vector3(Player_pos.position.x, Player_pos.position.y + 1f, Player_pos.position.z);
            }
        }
        else if (monster.Monster_name == "Zombear" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            // Same hold, release and block-checked splash sequence as the honey ball, with the
            // gooey prefabs.
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_Gooey_ball", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.parent = GameObject.Find(monster.name + "/RootJt/ChestJt/ShoulderRtJt/ArmRtJt/HandRtJt").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            yield return new WaitForSeconds(0.8f);

            effect.transform.parent = null;
            iTween.MoveTo(effect, iTween.Hash("position", new Vector3(-4f, 1, -13), "time", 0.5f, "easetype", iTween.EaseType.linear));

            yield return new WaitForSeconds(0.48f);

            if (player.isBlock == false)
            {
                GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_Gooey_splash", typeof(GameObject)));
                effect02.transform.localPosition = new Vector3(Player_pos.position.x, Player_pos.position.y + 1f, Player_pos.position.z);
            }
        }
        else if (monster.Monster_name == "Bloodsnout" && skillname == "Attack")
        {
            // Bloodsnout's four skills only trigger sounds here; no visuals are spawned.
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BLOODSNOUT_ATTACK);
        }
        else if (monster.Monster_name == "Bloodsnout" && skillname == "Exhausted")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BLOODSNOUT_WHITEFANG);
        }
        else if (monster.Monster_name == "Bloodsnout" && skillname == "Fuzzy")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BLOODSNOUT_SPIRALDASH);
        }
        else if (monster.Monster_name == "Bloodsnout" && skillname == "Call_Wolf")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.BLOODSNOUT_PACKCALL);
        }
        else if (monster.Monster_name == "Doble" && skillname == "Attack")
        {
            // Doble's Attack and Vulnerable only play sounds; Stunned below adds a delayed
            // explosion.
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.DOBLE_ATTACK);
        }
        else if (monster.Monster_name == "Doble" && skillname == "Vulnerable")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.DOBLE_BACKHAND);
        }
        else if (monster.Monster_name == "Doble" && skillname == "Stunned")
        {
            SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.DOBLE_SHININGBURST);
            // The sound plays at once, and the shake and explosion come 4 s later. This shake
            // calls iTween directly, so it ignores the win and remaining-monster checks in
            // ShakeCameraWithTween.
            yield return new WaitForSeconds(4f);
            iTween.ShakePosition(Camera.main.gameObject, new Vector3(1f, 1f, 0), 0.5f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Earth_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
            // Nothing follows this wait. It only lengthens the coroutine, which matters to a
            // caller that yields on it.
            yield return new WaitForSeconds(0.5f);
        }
        else if (monster.Monster_name == "Colonel" && skillname == "Poison")
        {
            yield return new WaitForSeconds(0f);
            // Colonel and Baron share this effect, placed at the player's feet position.
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Combo/DarkRitual_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Baron" && skillname == "Poison")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Combo/DarkRitual_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Holy Wisp" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            // The four wisp-type monsters share this effect. It is offset from the monster and
            // turned 90° about z, e.g. a monster at (2, 0, -10) gives (1.5, 0.8, -10).
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Wisp_Attack", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = new Vector3(monster_pos.position.x - 0.5f, monster_pos.position.y + 0.8f, monster_pos.position.z);
            effect.transform.eulerAngles = new Vector3(0, 0, 90f);
        }
        else if (monster.Monster_name == "Puffy Wisp" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Wisp_Attack", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = new Vector3(monster_pos.position.x - 0.5f, monster_pos.position.y + 0.8f, monster_pos.position.z);
            effect.transform.eulerAngles = new Vector3(0, 0, 90f);
        }
        else if (monster.Monster_name == "Cool Wisp" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Wisp_Attack", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = new Vector3(monster_pos.position.x - 0.5f, monster_pos.position.y + 0.8f, monster_pos.position.z);
            effect.transform.eulerAngles = new Vector3(0, 0, 90f);
        }
        else if (monster.Monster_name == "Spectry" && skillname == "Attack")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Wisp_Attack", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = new Vector3(monster_pos.position.x - 0.5f, monster_pos.position.y + 0.8f, monster_pos.position.z);
            effect.transform.eulerAngles = new Vector3(0, 0, 90f);
        }
        else if (monster.Monster_name == "Draculon" && skillname == "Silence")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Screechy_SonicWave", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            // Parents to RootJt only to take that joint's position and a zero world rotation, then
            // detaches. The wave stays where the root was instead of following the monster.
            effect.transform.parent = GameObject.Find(monster.name + "/RootJt").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);
            effect.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            effect.transform.parent = null;
        }
        else if (monster.Monster_name == "Sharp Tooth" && skillname == "Silence")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Screechy_SonicWave", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.parent = GameObject.Find(monster.name + "/RootJt").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);
            effect.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            effect.transform.parent = null;
        }
        else if (monster.Monster_name == "Ragey" && skillname == "Exhausted")
        {
            yield return new WaitForSeconds(0f);
            // Ragey's Exhausted and Charcoal's Exhausted both drop this effect at the player's
            // position.
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Piney_ThousandNeedle", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Khan" && skillname == "Vulnerable")
        {
            yield return new WaitForSeconds(1.5f);

            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Attack/warrior_atk_fire", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            // The slash starts 1 unit toward -x and 2.7 up from the monster. The hit effect
            // appears in the same frame at the player, 1.5 units up.
            effect.transform.position = new Vector3(monster.transform.position.x - 1f, monster.transform.position.y + 2.7f, monster.transform.position.z);
            effect.transform.localEulerAngles = new Vector3(0, -90f, 13f);

            GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Attack/warrior_atk_hit_fire", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect2.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1.5f, player.transform.position.z);
        }
        else if (monster.Monster_name == "Charcoal" && skillname == "Exhausted")
        {
            Debug.Log("shoor");
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Piney_ThousandNeedle", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Jiangy" && skillname == "Sleep")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Spuds_DreamyDust_Cast", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            // The cast effect rides on a particle object at the tail tip, reached by a full path
            // under the monster's GameObject name. The target effect is placed on the player in
            // the same frame.
            effect.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Body_Jt/Head_Jt/Tail_Jt01/Tail_Jt02/Tail_Jt03/Particle System").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Spuds_DreamyDust_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect02.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Coldstone" && skillname == "Sleep")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Spuds_DreamyDust_Cast", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Body_Jt/Head_Jt/Tail_Jt01/Tail_Jt02/Tail_Jt03/Particle System").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Spuds_DreamyDust_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect02.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Lord Lucius" && skillname == "Silence")
        {
            yield return new WaitForSeconds(0f);
            // This prefab sits directly under Prefabs/Effect, not the Monster subfolder. The cast
            // stays on the left hand, and the explosion reaches the player 1.5 s later.
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Lucius_DivineBlast_Cast", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Arm_Jt/Lt_Hand_Jt").transform;
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            yield return new WaitForSeconds(1.5f);
            GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Light_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect02.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Belphegor" && skillname == "Attack_7_Hit")
        {
            yield return new WaitForSeconds(0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Belphegor_Laser", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            // Fixed world position, unlike the skill-name "Belphegor_Laser" branch, which follows
            // the monster.
            effect.transform.position = new Vector3(7.15f, 0.5f, -12.8f);
        }
        else if (monster.Monster_name == "Snowboy" && skillname == "Attack")
        {
            yield return new WaitForSeconds(1f);

            // Parented to the arm joint only to pick up its pose. It is then given a local offset
            // and a 180° yaw, and detached so it keeps that world pose instead of following the
            // arm.
            GameObject Test1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test1.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Rt_Shoulder_Jt/Rt_Elbow_Jt/Rt_Arm_Jt").transform;
            Test1.transform.localPosition = new Vector3(0, 0, -0.025f);
            Test1.transform.localEulerAngles = new Vector3(0, 180f, 0);
            Test1.transform.parent = null;
        }
        else if (monster.Monster_name == "Snowboy" && skillname == "Vulnerable")
        {
            // Two shots from the left arm, 0.5 s apart. Each takes the arm's pose at its own
            // moment, so they can leave from different spots.
            yield return new WaitForSeconds(0.5f);

            GameObject Test1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test1.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Elbow_Jt/Lt_Arm_Jt").transform;
            Test1.transform.localPosition = new Vector3(0, 0, 0.025f);
            Test1.transform.localEulerAngles = new Vector3(0, 0, 0);
            Test1.transform.parent = null;

            yield return new WaitForSeconds(0.5f);

            GameObject Test2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test2.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Elbow_Jt/Lt_Arm_Jt").transform;
            Test2.transform.localPosition = new Vector3(0, 0, 0.025f);
            Test2.transform.localEulerAngles = new Vector3(0, 0, 0);
            Test2.transform.parent = null;
        }
        else if (monster.Monster_name == "Snowman" && skillname == "Attack_2_Hit")
        {
            // After 1.2 s, a right and a left shot fire in the same frame. A second pair follows
            // 0.275 s later, at 1.475 s. Each pair uses the same attach-then-detach pattern.
            yield return new WaitForSeconds(1.2f);

            GameObject Test1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test1.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Rt_Shoulder_Jt/Rt_Elbow_Jt/Rt_Arm_Jt").transform;
            Test1.transform.localPosition = new Vector3(0, 0, -0.015f);
            Test1.transform.localEulerAngles = new Vector3(0, 180f, 0);
            Test1.transform.parent = null;

            GameObject Test2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test2.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Elbow_Jt/Lt_Arm_Jt").transform;
            Test2.transform.localPosition = new Vector3(0, 0, -0.015f);
            Test2.transform.localEulerAngles = new Vector3(0, 0, 0);
            Test2.transform.parent = null;

            yield return new WaitForSeconds(0.275f);

            GameObject Test3 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test3.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Rt_Shoulder_Jt/Rt_Elbow_Jt/Rt_Arm_Jt").transform;
            Test3.transform.localPosition = new Vector3(0, 0, -0.015f);
            Test3.transform.localEulerAngles = new Vector3(0, 180f, 0);
            Test3.transform.parent = null;

            GameObject Test4 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowboy_Attack", typeof(GameObject)));
            Test4.transform.parent = GameObject.Find(monster.name + "Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Elbow_Jt/Lt_Arm_Jt").transform;
            Test4.transform.localPosition = new Vector3(0, 0, -0.015f);
            Test4.transform.localEulerAngles = new Vector3(0, 5f, 0);
            Test4.transform.parent = null;
        }
        else if (monster.Monster_name == "Snowman" && skillname == "Exhausted")
        {
            // Three bazooka shots from the chest, 0.4 s apart: at 0.75, 1.15 and 1.55 s. Each is
            // rolled -90° about z and detached so it keeps its launch pose.
            yield return new WaitForSeconds(0.75f);

            GameObject Test1 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowman_Bazooka", typeof(GameObject)));
            Test1.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Chest_Jt").transform;
            Test1.transform.localPosition = new Vector3(0, 0, 0);
            Test1.transform.localEulerAngles = new Vector3(0, 0, -90f);
            Test1.transform.parent = null;

            yield return new WaitForSeconds(0.4f);

            GameObject Test2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowman_Bazooka", typeof(GameObject)));
            Test2.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Chest_Jt").transform;
            Test2.transform.localPosition = new Vector3(0, 0, 0);
            Test2.transform.localEulerAngles = new Vector3(0, 0, -90f);
            Test2.transform.parent = null;


            yield return new WaitForSeconds(0.4f);

            GameObject Test3 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Snowman_Bazooka", typeof(GameObject)));
            Test3.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Chest_Jt").transform;
            Test3.transform.localPosition = new Vector3(0, 0, 0);
            Test3.transform.localEulerAngles = new Vector3(0, 0, -90f);
            Test3.transform.parent = null;
        }
		else if ((monster.Monster_name == "Cinderor" || monster.Monster_name == "Mad Lumber") && skillname == "Stunned")
		{
			// Cinderor and Mad Lumber share this timing. After 2.1 s an explosion appears at the
			// player with a 0.3 s vertical shake.
			yield return new WaitForSeconds(2.1f);
			GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Earth_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
			effect.transform.position = player.transform.position;
			iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0, 0.2f, 0), 0.3f);
			yield return new WaitForSeconds(0.3f);
			// Called only after waiting out the full 0.3 s shake, so the shake has finished when
			// resetCam runs.
			player.characterAttack.resetCam ();
		}
        else if (monster.Monster_name == "Blaze" && skillname == "Stunned")
        {
            // Same sequence as the Cinderor and Mad Lumber branch, kept as a separate name test.
            yield return new WaitForSeconds(2.1f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Earth_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = player.transform.position;
            iTween.ShakePosition(Camera.main.gameObject, new Vector3(0, 0.2f, 0), 0.3f);
            yield return new WaitForSeconds(0.3f);
            player.characterAttack.resetCam();
		}
		else if (monster.Monster_name == "Zombear" && skillname == "Regeneration")
		{
				// Reachable because the earlier Zombear branch only matches "Attack". The heal
				// effect appears on the monster after 2 s.
				yield return new WaitForSeconds(2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Regeneration", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = monster.transform.position;
		}
		else if (monster.Monster_name == "Mikey" && skillname == "Regeneration")
		{
				yield return new WaitForSeconds(0.3f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Regeneration", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				// Spawned 2 units below Mikey's position, e.g. y 3 gives y 1.
				effect.transform.position = new Vector3(monster.transform.position.x,monster.transform.position.y - 2f, monster.transform.position.z);
		}
		else if (monster.Monster_name == "Roc" && skillname == "Attack")
		{
				// Timeline: the kick effect at 0.2 s, the 0.25 s shake at 1.4 s, and resetCam at
				// 1.66 s, just after the shake ends.
				yield return new WaitForSeconds(0.2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Roc_KickGround", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = monster.transform.position;
				yield return new WaitForSeconds(1.2f);
				iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0, 0.3f, 0), 0.25f);
				yield return new WaitForSeconds(0.26f);
				player.characterAttack.resetCam ();
		}
		else if (monster.Monster_name == "Roc" && skillname == "Attack_150_Percent")
		{
				// No initial wait, so the effect appears at the player at once. The 2.6 s shake
				// starts at 1.4 s, and resetCam runs 2.61 s later, at 4.01 s.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Roc_Attack150", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = player.transform.position;
				yield return new WaitForSeconds(1.4f);
				iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0.4f, 0.4f, 0), 2.6f);
				yield return new WaitForSeconds(2.61f);
				player.characterAttack.resetCam ();
		}
		else if (monster.Monster_name == "Roc" && skillname == "Stunned")
		{
				// Instant effect on the monster; no camera work.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Roc_Stun", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = monster.transform.position;
		}
		else if (monster.Monster_name == "Roc" && skillname == "Vulnerable")
		{
				yield return new WaitForSeconds(0.12f);
				// Appears on the monster 0.12 s after the call.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Roc_Vulnerable", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = monster.transform.position;
		}

		else if (monster.Monster_name == "Roc" && skillname == "Wind_Exposed")
		{
				// The roar appears on the monster at once. A 1.8 s shake starts at 1.4 s, and
				// resetCam follows 2.01 s later (3.41 s), about 0.21 s after the shake ends.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Roc_Roar", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = monster.transform.position;
				yield return new WaitForSeconds(1.4f);
				iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0.4f, 0.4f, 0), 1.8f);
				yield return new WaitForSeconds(2.01f);
				player.characterAttack.resetCam ();
		}
		else if (monster.Monster_name == "Kallikantzaros" && skillname == "Attack")
		{
                // The sound plays at once. transform.Find searches only below this monster, unlike
                // GameObject.Find. The weapon effect stays parented, so it follows the weapon.
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_ATTACK);
                yield return new WaitForSeconds(0.2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Attack_Weapon", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.parent = monster.transform.Find("Kalli02_Weapon_Jt/Particle_Mark").transform;
				effect.transform.localPosition = new Vector3 (0f,0f,0f);
				yield return new WaitForSeconds(1.3f);
				// 1.5 s after the call, the target effect appears at the player with a 0.25 s
				// shake. resetCam runs 0.26 s later.
				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Attack_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = player.transform.position;
				iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0, 0.3f, 0), 0.25f);
				yield return new WaitForSeconds(0.26f);
				player.characterAttack.resetCam ();
		}

		else if (monster.Monster_name == "Kallikantzaros" && skillname == "Attack_30_Percent_HP")
		{
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_SHADOWBLAST);
                yield return new WaitForSeconds(0.2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Attack_30_Weapon", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.parent = monster.transform.Find("Kalli02_Weapon_Jt/Particle_Mark").transform;
				effect.transform.localPosition = new Vector3 (0f,0f,0f);
				yield return new WaitForSeconds(1.3f);
				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Attack_30_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = player.transform.position;
				// Longer 2 s shake. The wait of 2.2 s lets it end before resetCam runs.
				iTween.ShakePosition (Camera.main.gameObject , new Vector3 (0.2f, 0.2f, 0), 2f);
				yield return new WaitForSeconds(2.2f);
				player.characterAttack.resetCam ();
				// This is the only branch that destroys its own weapon effect, 3.7 s after the
				// call. The other weapon effects in these branches stay attached.
				Destroy(effect);
		}

		else if (monster.Monster_name == "Kallikantzaros" && skillname == "Doll")
		{
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_VOODOOCURSE);
                yield return new WaitForSeconds(0.2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Weapon", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.parent = monster.transform.Find("Kalli02_Weapon_Jt/Particle_Mark").transform;
				effect.transform.localPosition = new Vector3 (0f,0f,0f);
				// The target mark lands on the player 2.6 s after the call (0.2 + 2.4). No shake
				// is played.
				yield return new WaitForSeconds(2.4f);
				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Target_Mark", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = player.transform.position;
		}

		else if (monster.Monster_name == "Kallikantzaros" && skillname == "Debuff")
		{
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_CRIPPINGCAST);
                yield return new WaitForSeconds(0.2f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Debuff_Hand", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				// Uses the left-hand joint below the monster instead of the weapon mark.
				effect.transform.parent = monster.transform.Find("Kalli02_Root_Jt/Chest_Jt/Lt_Shoulder_Jt/Lt_Arm_Jt/Lt_Hand_Jt").transform;
				effect.transform.localPosition = new Vector3 (0f,0f,0f);
				yield return new WaitForSeconds(0.1f);
				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Debuff_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = player.transform.position;
				// resetCam runs here although this branch starts no shake.
				player.characterAttack.resetCam ();
		}

		else if (monster.Monster_name == "Djinn" && skillname == "Attack_3_Hit")
		{
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.DOBLE_SHININGBURST);
                yield return new WaitForSeconds(1.7f);
				// Uses ShakeCameraWithTween, so no shake happens once the player has won or no
				// monsters remain. The shakes start at 1.7, 2.3 and 2.9 s, and the last, strongest
				// one coincides with the explosion at the player.
				ShakeCameraWithTween (Camera.main.gameObject , new Vector3 (0.5f, 0.5f, 0), 0.3f);
				yield return new WaitForSeconds(0.6f);
				ShakeCameraWithTween (Camera.main.gameObject , new Vector3 (0.5f, 0.5f, 0), 0.3f);
				yield return new WaitForSeconds(0.6f);
				ShakeCameraWithTween (Camera.main.gameObject , new Vector3 (1.2f, 1.2f, 0), 0.8f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Earth_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = player.transform.position;
				yield return new WaitForSeconds(0.5f);
		}

		else if (monster.Monster_name == "Djinn" && skillname == monster.Attack_action[2])
		{
				yield return new WaitForSeconds(2f);
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_CRIPPINGCAST);
                GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Combo/DarkRitual_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = player.transform.position;
		}

		else if (monster.Monster_name == "Djinn" && skillname == "Stunned")
		{
				yield return new WaitForSeconds(1.2f);
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_CURSED);
                GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Debuff_Hand", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				// Placed at a fixed offset above and in front of the monster: +0.34 x, +6.93 y,
				// +0.8 z.
				effect.transform.position = new Vector3 (monster.transform.position.x + 0.34f, monster.transform.position.y + 6.93f, monster.transform.position.z + 0.8f);
				yield return new WaitForSeconds(2.3f);
                // Timeline: the cast at 1.2 s, this sound at 3.5 s, then the shakes starting at
                // 5.9 s.
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.DOBLE_DIE);
                yield return new WaitForSeconds(2.4f);
				// Four shakes of 0.23 s, one every 0.25 s (5.9, 6.15, 6.4, 6.65 s), so each ends
				// before the next begins.
				for (int i = 0; i < 4; i++){
				ShakeCameraWithTween (Camera.main.gameObject , new Vector3 (0.5f, 0.5f, 0), 0.23f);
				yield return new WaitForSeconds(0.25f);
				}
		}
		else if (monster.Monster_name == "Juventius" && skillname == "Attack")
		{
				yield return new WaitForSeconds(1.7f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Attack/warrior_atk_light", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				// Same layout as Khan's branch with light prefabs, but the slash starts 4 units
				// toward -x and is tilted -13° instead of 13°.
				effect.transform.position = new Vector3(monster.transform.position.x - 4f, monster.transform.position.y + 2.7f, monster.transform.position.z);
				effect.transform.localEulerAngles = new Vector3(0, -90f, -13f);

				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Warrior/Attack/warrior_atk_hit_light", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 1.5f, player.transform.position.z);
		}

        else if (monster.Monster_name == "Juventius" && skillname == "Silence")
        {
                yield return new WaitForSeconds(0.5f);
                GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Lucius_DivineBlast_Cast", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                // The cast stays on the weapon joint, 0.15 along its local z, and the explosion
                // hits the player 1.5 s later.
                effect.transform.parent = GameObject.Find(monster.name + "/Weapon_Jt").transform;
                effect.transform.localPosition = new Vector3(0f, 0f, 0.15f);

                yield return new WaitForSeconds(1.5f);
                GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Mage/Attack/Light_explosive", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                effect02.transform.position = player.transform.position;
        }
        else if (monster.Monster_name == "Juventius" && skillname == "Vulnerable")
        {
                yield return new WaitForSeconds(2.7f);
                // Loads a prefab from the Treasure folder and attaches it to the weapon joint 2.7
                // s after the call.
                GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Treasure/treasure_open", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                effect.transform.parent = GameObject.Find(monster.name + "/Weapon_Jt").transform;
                effect.transform.localPosition = new Vector3(0f, 0f, 0.15f);
        }
		else if (monster.Monster_name == "Baraku" && skillname == "Silence")
		{
				// No yield, so the effect is attached at once and stays on the hat joint.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Baraku_FlashWave", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Hat_Jt01/Hat_Jt02").transform;
				effect.transform.localPosition = new Vector3 (0f, 0f, 0f);
		}
		else if (monster.Monster_name == "Baraku" && skillname == "Attack_6_Hit")
		{
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Baraku_PoisonGas", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.parent = GameObject.Find(monster.name + "/Root_Jt/Body_Jt/Head_Jt").transform;
				effect.transform.localPosition = new Vector3(0f, 0f, 0f);
				// Attached to the head and tilted 20° about the local x axis.
				effect.transform.localEulerAngles = new Vector3(20f, 0f, 0f);
		}

		else if (monster.Monster_name == "Queen Candy" && skillname == "Attack")
		{
				yield return new WaitForSeconds(1.25f);
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_QueenCandySmoke", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				// Uses the joint's world position at this moment. The smoke is not parented, so it
				// stays put after the joint moves.
				effect.transform.position = GameObject.Find(monster.name + "Cake_Jt").transform.position;
		}
		else if (monster.Monster_name == "Queen Candy" && skillname == "Attack_3_Hit")
		{
				yield return new WaitForSeconds(1.65f);
				// Same as the Attack branch with a 1.65 s lead-in.
				GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_QueenCandySmoke", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect.transform.position = GameObject.Find(monster.name + "Cake_Jt").transform.position;
		}
		else if (monster.Monster_name == "Queen Candy" && skillname == "Stunned")
		{
                SoundManager.PlaySFX_Skill(Game_Sound_Manager.AudioIndex.KALI_SHADOWBLAST);
                // The sound plays at once, and the target effect lands on the player 2.35 s later.
                yield return new WaitForSeconds(2.35f);
				GameObject effect2 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Attack_Target", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				effect2.transform.position = player.transform.position;
		}
    }


    /// <summary>
    /// Spawns the honey splash at the player's chest height (+1 y), like the honey ball branch, but
    /// with no isBlock check. Needs Player_pos to be assigned first.
    /// </summary>
    void Splash_effect()
    {
        Debug.Log("splash");
        GameObject effect02 = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Monster/Effect_Honey_splash", typeof(GameObject)));
        effect02.transform.localPosition = new Vector3(Player_pos.position.x, Player_pos.position.y + 1f, Player_pos.position.z);
    }
	/// <summary>
	/// Shakes the given object only when the player reference exists, the player has not won and
	/// remainingMonsters is above zero. While player is still null no shake happens. Only the Djinn
	/// branches call this; the others call iTween.ShakePosition directly.
	/// </summary>
	void ShakeCameraWithTween(GameObject obj,Vector3 amount,float time)
	{
		if (player != null) {
			if (player.isWinning == false && player.remainingMonsters > 0) {
				iTween.ShakePosition (obj, amount, time);
			}
		}
	}
}
