/*
 * Plays game sound effects through a fixed set of AudioSource channels, one per kind of sound, so
 * sounds on different channels overlap while a new sound on the same channel replaces the one
 * already playing there. Most play methods look the clip up in Clip by the ordinal of an
 * AudioIndex value, and a few take an AudioClip directly. The ..._WithDelay methods and
 * PlaySFX_Loop are coroutines and do nothing unless the caller runs them with StartCoroutine.
 * Start applies the saved sound option, and Update_SFX_Volume mutes or unmutes every channel at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Game_Sound_Manager : MonoBehaviour {
	/// <summary>
	/// Members carry no explicit values, so each one's ordinal is its index into Clip:
	/// THCB_BLADEDANCE01 is 0, MACB_MANAIMPACT is 7 and EXCLAIMATION is 45. Inserting, removing or
	/// reordering a member shifts every later index, so Clip must be reordered to match.
	/// </summary>
	public enum AudioIndex
	{
		// Skill
		THCB_BLADEDANCE01,
		THCB_BLADEDANCE02,
		THCB_CONCENTRATION,
		THCB_VENOMDART,
		THCB_ARMORPIERCE,
		THCB_SHADOWSTEP01,
		THCB_SHADOWSTEP02,
		MACB_MANAIMPACT,
		MACB_MANASHIELD,
		MACB_ELEMENTAL_DARK,
		MACB_ELEMENTAL_EARTH,
		MACB_ELEMENTAL_FIRE,
		MACB_ELEMENTAL_LIGHT,
		MACB_ELEMENTAL_WATER,
		MACB_ELEMENTAL_WIND,
		MACB_DARKRITUAL,
		MACB_AMPLIFYDAMAGE,
		RACB_DEADLYCROP01,
		RACB_DEADLYCROP02,
		RACB_HEALINGWIND,
		RACB_SKYSHOOTER,
		RACB_ELEMENTALOATH,
		RACB_EMPOWERSHOT01,
		RACB_EMPOWERSHOT02,
		CBWR_DASHINGATTACK,
		CBWR_IMPENETRABLEWALL01,
		CBWR_IMPENETRABLEWALL02,
		CBWR_TITANSLASH,
		CBWR_BRAVESACRIFICE,
		CBWR_RAGINGBULL,
		THSK_PHANTOMSTRIKE,
		THSK_BLADEBUSTER,
		THSK_VANISHINGASSULT,
		MASK_FUSIONCANNON,
		MASK_CATACLYSM,
		MASK_ASTRALSTORM,
		RASK_AIRRAID01,
		RASK_AIRRAID02,
		RASK_LITTLECOMPANION01,
		RASK_LITTLECOMPANION02,
		RASK_WILDGUARDIAN,
		WRSK_SHIELDBASH,
		WRSK_BLAZINGBURST,
		WRSK_FINALJUDGEMENT,
		SKILL_INITIATE,

		// Normal
		EXCLAIMATION,
		ATK_CLAW,
		ATK_BLUNT,
		ATK_SLASH,
		BLOCK_SUCCESS,
		WR_ATK,
		RA_ATK,
		MA_ATK_FIRE,
		MA_ATK_EARTH,
		MA_ATK_WIND,
		MA_ATK_WATER,
		MA_ATK_DARK,
		MA_ATK_LIGHT,
		LOOP_CHARGING,
		SHOP_01_FAIL,
		SHOP_01_SUCCESS,
		SHOP_BLACKSMITH_LOOP,
		SHOP_BLACKSMITH_PROCESS,
		SHOP_COOKING_LOOP,
		SHOP_COOKING_PROCESS,
		SHOP_FUSION_LOOP,
		SHOP_FUSION_PROCESS,
		SHOP_OFFERING,
		SHOP_STONE_REVEAL01,
		SHOP_STONE_REVEAL02,
		SHOP_STONE_REVEAL03,
		PVP_INTRO,
		PVP_OUTRO,
		EVENT_FALLENANGEL_BLESS,
		EVENT_FALLENANGEL_CURSE,
		EVENT_MYSTERIOUSEGG,
		EVENT_SHIFTCIRCLE01,
		EVENT_SHIFTCIRCLE02,
		HALT,
		UPGRADE_COMBO_UNLOCK,
		UPGRADE_COMBO_UP,
		UPGRADE_TALENT_UP,
		MINI_FISHING_GET,
		MINI_FISHING_KEEP,
		MINI_FISHING_MISS,
		MINI_FISHING_NEXTPHASE,
		MINI_FISHING_RING,
		MINI_FISHING_SHOWITEM,
		MINI_FISHING_FINISH,
		MINI_FISHING_START,
		DUNGEON_BATTLE_TRANSITION,
		DUNGEON_CHEST,
		DUNGEON_HEALING,
		DUNGEON_SPIKE,
		DUNGEON_ABNORMAL_STAT,
		DUNGEON_MOVING,
		DUNGEON_ROLLING_DICE,
		DUNGEON_POISON,
		DUNGEON_QUICKSAND,
		SHOP_BUY,
		SHOP_SELL,
		SELECT,
		GET_SP,
		LEVEL_UP,
		MINI_MINING_START,
		MINI_MINING_FINISH,
		MINI_MINING_REVEAL,
		MINI_MINING_ROCKDROP,
		BRUNO_INTRO,
		BRUNO_ATTACK,
		BRUNO_FAKE,
		BRUNO_PUKE,
		BRUNO_DIE,
		DOBLE_INTRO,
		DOBLE_ATTACK,
		DOBLE_BACKHAND,
		DOBLE_SHININGBURST,
		DOBLE_DIE,
		BLOODSNOUT_ATTACK,
		BLOODSNOUT_WHITEFANG,
		BLOODSNOUT_SPIRALDASH,
		BLOODSNOUT_PACKCALL,
		BLOODSNOUT_DIE,
		KALI_INTRO,
		KALI_ATTACK,
		KALI_SHADOWBLAST,
		KALI_CRIPPINGCAST,
		KALI_VOODOOCURSE,
		KALI_CURSED,
		KALI_REFLECTED,
		KALI_COLLAPSE,
		KALI_RESURRECTION,
		KALI_DIE,
		DDxBR_OFFERING,
		BELPHEGORE_INTRO,
		BELPHEGORE_CHARGE,
		PVP_RANK_UP,
		PVP_RANK_DOWN
	};
	/// <summary>
	/// Each source is one channel, and playing on it swaps its clip and restarts it, cutting off
	/// whatever it was playing.
	/// </summary>
	public AudioSource SFX_Combo_Manager;
	public AudioSource SFX_Skill_Manager;
	public AudioSource SFX_Exclaimation_Manager;
	public AudioSource SFX_ATKBlunt_Manager;
	public AudioSource SFX_ATKSlash_Manager;
	public AudioSource SFX_ATKClaw_Manager;
	public AudioSource SFX_Char_ATK;
	public AudioSource SFX_Battle_Interactive;
	public AudioSource SFX_Loop;
	public AudioSource SFX_Bot_Combo;
	public AudioSource SFX_Bot_Atk;
	public AudioSource SFX_Heart_Crystal;

	/// <summary>
	/// Must hold at least one more entry than the highest AudioIndex ordinal played, or the lookup
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public List<AudioClip> Clip;

	// Use this for initialization
	void Start () {
		// Keeps this object, its sources and its clip list alive across scene loads.
		DontDestroyOnLoad(gameObject);

		// Only the exact strings "off" and "on" change volume, and any other stored value leaves
		// each source at the volume it already has.
		if(PlayerPrefs.GetString("option_sfx") == "off")
			Update_SFX_Volume(false);
		else if(PlayerPrefs.GetString("option_sfx") == "on")
			Update_SFX_Volume(true);
	}

	/// <summary>
	/// Sets all twelve sources to full volume or to silence, and a muted source keeps playing
	/// without being heard.
	/// </summary>
	public void Update_SFX_Volume(bool isOn){
		if (isOn) {
			SFX_Combo_Manager.volume = 1.0f;
			SFX_Skill_Manager.volume = 1.0f;
			SFX_Exclaimation_Manager.volume = 1.0f;
			SFX_ATKBlunt_Manager.volume = 1.0f;
			SFX_ATKSlash_Manager.volume = 1.0f;
			SFX_ATKClaw_Manager.volume = 1.0f;
			SFX_Char_ATK.volume = 1.0f;
			SFX_Battle_Interactive.volume = 1.0f;
			SFX_Bot_Combo.volume = 1.0f;
			SFX_Bot_Atk.volume = 1.0f;
			SFX_Heart_Crystal.volume = 1.0f;
			SFX_Loop.volume = 1.0f;
			Debug.Log("sfx true");
		} else {
			SFX_Combo_Manager.volume = 0.0f;
			SFX_Skill_Manager.volume = 0.0f;
			SFX_Exclaimation_Manager.volume = 0.0f;
			SFX_ATKBlunt_Manager.volume = 0.0f;
			SFX_ATKSlash_Manager.volume = 0.0f;
			SFX_ATKClaw_Manager.volume = 0.0f;
			SFX_Char_ATK.volume = 0.0f;
			SFX_Battle_Interactive.volume = 0.0f;
			SFX_Bot_Combo.volume = 0.0f;
			SFX_Bot_Atk.volume = 0.0f;
			SFX_Heart_Crystal.volume = 0.0f;
			SFX_Loop.volume = 0.0f;
			Debug.Log("sfx false");
		}
	}

	public void PlaySFX_Combo(AudioIndex index)
	{
		SFX_Combo_Manager.clip = Clip[(int)index];
		SFX_Combo_Manager.Play();
	}

	/// <summary>
	/// The wait happens before the clip is assigned, so a direct PlaySFX_Combo call made during the
	/// wait is cut off when this one fires.
	/// </summary>
	public IEnumerator PlaySFX_Combo_WithDelay(AudioIndex index, float delay)
	{
		yield return new WaitForSeconds (delay);
		SFX_Combo_Manager.clip = Clip[(int)index];
		SFX_Combo_Manager.Play();
	}

	public void PlaySFX_Skill(AudioIndex index)
	{
		SFX_Skill_Manager.clip = Clip[(int)index];
		SFX_Skill_Manager.Play();
	}

	public IEnumerator PlaySFX_Skill_WithDelay(AudioIndex index, float delay)
	{
		yield return new WaitForSeconds (delay);
		SFX_Skill_Manager.clip = Clip[(int)index];
		SFX_Skill_Manager.Play();
	}

	/// <summary>
	/// Takes the clip itself rather than an AudioIndex, so the clip need not be in Clip.
	/// </summary>
	public void PlaySFX_Battle_Interactive(AudioClip clip){
		SFX_Battle_Interactive.clip = clip;
		SFX_Battle_Interactive.Play();
	}

	public void PlaySFX_Heart_Crystal(AudioClip clip){
		SFX_Heart_Crystal.clip = clip;
		SFX_Heart_Crystal.Play();
	}

	/// <summary>
	/// Shares the SFX_Bot_Atk channel with PlaySFX_Bot_Atk_WithDelay, so the two interrupt each
	/// other.
	/// </summary>
	public void PlaySFX_Monster_dead(AudioClip clip){
		SFX_Bot_Atk.clip = clip;
		SFX_Bot_Atk.Play();
	}

	public IEnumerator PlaySFX_CharAttack_WithDelay(AudioIndex index, float delay)
	{
		yield return new WaitForSeconds (delay);
		SFX_Char_ATK.clip = Clip[(int)index];
		SFX_Char_ATK.Play();
	}
	public void PlaySFX_Exclaimation(AudioIndex index)
	{
		SFX_Exclaimation_Manager.clip = Clip[(int)index];
		SFX_Exclaimation_Manager.Play();
	}

	public void PlaySFX_Blunt(AudioIndex index)
	{
		SFX_ATKBlunt_Manager.clip = Clip[(int)index];
		SFX_ATKBlunt_Manager.Play();
	}
	public void PlaySFX_Claw(AudioIndex index)
	{
		SFX_ATKClaw_Manager.clip = Clip[(int)index];
		SFX_ATKClaw_Manager.Play();
	}
	public void PlaySFX_Slash(AudioIndex index)
	{
		SFX_ATKSlash_Manager.clip = Clip[(int)index];
		SFX_ATKSlash_Manager.Play();
	}

	public IEnumerator PlaySFX_Bot_Atk_WithDelay(AudioIndex index, float delay)
	{
		yield return new WaitForSeconds(delay);
		SFX_Bot_Atk.clip = Clip[(int)index];
		SFX_Bot_Atk.Play ();
	}

	public IEnumerator PlaySFX_Bot_Combo_WithDelay(AudioIndex index, float delay)
	{
		yield return new WaitForSeconds(delay);
		SFX_Bot_Combo.clip = Clip [(int)index];
		SFX_Bot_Combo.Play();
	}

	/// <summary>
	/// With play true it waits for the delay and then starts the clip. With play false it waits and
	/// then stops whatever the loop channel holds, and index is ignored.
	/// </summary>
	public IEnumerator PlaySFX_Loop(AudioIndex index, bool play, float delay)
	{
		if(play == true)
		{
			yield return new WaitForSeconds (delay);
			SFX_Loop.clip = Clip[(int)index];
			SFX_Loop.Play ();
		}
		else if(play == false)
		{
			yield return new WaitForSeconds (delay);
			SFX_Loop.Stop ();
		}
	}
}
