/*
 * Keeps one background-music player alive across scenes. Start applies the saved music option, and
 * callers start the coroutines to swap clips chosen by AudioIndex or to fade volume after a delay,
 * all on Music_Source01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game_Music_Manager : MonoBehaviour
{
	public AudioSource Music_Source01;
	public AudioSource Music_Source02;
	public List<AudioClip> Clip;

	/// <summary>
	/// Each value cast to int indexes Clip, so Clip must follow this order; e.g. PVP is 9.
	/// </summary>
	public enum AudioIndex
	{
		TITLE,			//タイトル
		DUNGEON,		//ダンジョン
		BATTLE_INTRO,	//戦闘導入
		BATTLE_THEME,	//戦闘テーマ
		VICTORY,		//勝利
		RESULT,			//リザルト
		DEFEATED,		//敗北

		BOOS_BATTLE01,
		BOSS_BATTLE02,

		PVP,		//PVP

		DUNGEON01,	//ダンジョンBGM
		DUNGEON03,	//ダンジョンBGM
		DUNGEON04,	//ダンジョンBGM

        DUNGEON_DAILY,	// DAILY_DUNGEON

        BELPHEGOR,		// ベルフェゴール
	};

	void Start()
	{
        DontDestroyOnLoad(gameObject);

		// Any saved value other than "off" or "on" leaves the volume untouched.
		if (PlayerPrefs.GetString("option_music") == "off")
		{
			Update_MUSIC_Volume(false);
		}
		else if (PlayerPrefs.GetString("option_music") == "on")
		{

			Update_MUSIC_Volume(true);
		}
	}

	public void Update_MUSIC_Volume(bool isOn)
	{
		if (isOn == true)
		{
			Music_Source01.volume = 0.6f;
			Debug.Log ("Turn on music");
		}
		else if (isOn == false)
		{
			Music_Source01.volume = 0f;
			Debug.Log ("Turn off music");
		}

	}

	/// <summary>
	/// Run with StartCoroutine; the current track is stopped before the clip swap.
	/// </summary>
	public IEnumerator PlayMusic_Source01(AudioIndex index, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		Music_Source01.Stop ();
		Music_Source01.clip = Clip[(int)index];
		Music_Source01.Play ();
	}

	public IEnumerator VolumeTo_Source01(float Time, float Value, float delayTime)
	{
		if (PlayerPrefs.GetString("option_music") == "on") 
		{
			// Caps the fade at the 0.6 on-level, e.g. 0.9 becomes 0.6.
			if (Value > 0.6f) {
				Value = 0.6f;
			}
			yield return new WaitForSeconds(delayTime);
			// Tweens volume to Value at pitch 1 over Time seconds.
			iTween.AudioTo (Music_Source01.gameObject, Value, 1, Time);
		}
	}

	public IEnumerator PlayMusic_Source02(AudioIndex index,float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// Swaps the clip on Music_Source01 without a Stop call first.
		Music_Source01.clip = Clip [(int)index];
		Music_Source01.Play ();
	}

	void Update()
	{
		
	}
}
