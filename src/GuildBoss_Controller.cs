using UnityEngine;

/// <summary>
/// The guild boss raid in Battle (one per scene, reached through instance): the damage done to the
/// boss is the score (shown with the round: the boss changes form each round), and is sent when the battle
/// ends. Outside a guild boss battle its panel is hidden.
/// </summary>
public class GuildBoss_Controller : MonoBehaviour {

	public static GuildBoss_Controller instance;

	public UILabel scoreLabel;
	public UILabel roundLabel;
	public int score = 0;
	public int round = 1;

	void Awake () {
		instance = this;
	}

	public void HideGuildBoss () {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A bonus hit counts twice.
	/// </summary>
	public void AddScore (int damage, bool isBonus) {
		score += isBonus ? damage * 2 : damage;
		if (scoreLabel != null) {
			scoreLabel.text = score.ToString();
		}
	}

	public void ChangeRound () {
		round++;
		if (roundLabel != null) {
			roundLabel.text = Localization.Get("label_round") + " " + round;
		}
	}

	public void EndGuildBossBattle () {
		BattleSystem_Service battle_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<BattleSystem_Service>();
		battle_service.sendGuildBossEndBattle(score);
	}
}
