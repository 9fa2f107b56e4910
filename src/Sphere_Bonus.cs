using UnityEngine;
using System.Collections;

/// <summary>
/// A bonus orb that flies to a fighter and destroys itself after applying its effect.
/// </summary>
public class Sphere_Bonus : MonoBehaviour {
	public GameObject effect;
	public int type; // 0 = mana bonus, 1 = hp bonus

	/// <summary>
	/// Move sphere to target
	/// </summary>
	public IEnumerator MoveToPlayer(Character_Action target, bool haveEffect) 
	{
		float delay = MoveToTarget(target.transform);
		// Waits for the random start delay plus the 0.6 s flight so the effect lands on arrival.
		yield return new WaitForSeconds(delay + 0.6f);
		PlayerBonusEffect(target, haveEffect);
	}

	public IEnumerator MoveToEnemy(Monster_Action target, bool haveEffect)
	{
		float delay = MoveToTarget(target.transform);
		yield return new WaitForSeconds(delay + 0.6f);
		EnemyBonusEffect(target, haveEffect);
	}

	/// <summary>
	/// Moves to target
	/// </summary>
	/// <param name="target">target to move to</param>
	/// <returns>Time Delay</returns>
	private float MoveToTarget(Transform target)
	{
		// Aims one unit above the pivot, roughly at the body rather than the feet.
		Vector3 offset = target.transform.position + new Vector3(0, 1f, 0);
		float delay = Random.Range (0.5f, 1f);
		iTween.MoveTo(gameObject, iTween.Hash("position", offset, "time", 0.6f, "delay", delay, "easetype", "easeInQuad"));
		return delay;
	}

	/// <summary>
	/// create mana restore effect
	/// </summary>
	private void CreateManaRestoreEffect(Vector3 position) 
	{
		Instantiate (effect, position, Quaternion.identity);
	}

	/// <summary>
	/// create hitpoint restore effect
	/// </summary>
	private void CreateHitpointRestoreEffect(Vector3 position)
	{
		Instantiate (effect, position, Quaternion.identity);
	}

	/// <summary>
	/// Enemy receive mana/hitpoint bonus
	/// </summary>
	/// <param name="enemy"></param>
	/// <param name="haveEffect"></param>
	private void EnemyBonusEffect(Monster_Action enemy, bool haveEffect)
	{
		if (type == 0) // if sphere is bottling mana
		{
			// give enemy 3.5 mana
			if (!enemy.isDead)
			{
				// Monsters get a flat 3.5 mana; players get 3.5% of one point instead.
				enemy.current_manapoint += 3.5f;
				// spawn mana effect to target
				if (haveEffect) CreateManaRestoreEffect(enemy.transform.position);
			}
		}
		else if (type == 1) // if sphere is bottling hitpoint
		{
			if (!enemy.isDead) 
			{
				// The negative factor makes CeilToInt round toward zero: Hit_point 1000 passes -20
				// to SetHP, and 49 passes 0.
				enemy.SetHP(Mathf.CeilToInt(enemy.Hit_point * -0.02f));
				// spawn hitpoint effect to target
				if (haveEffect) CreateHitpointRestoreEffect(enemy.transform.position);
			}
		}
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Player receive mana/hitpoint bonus
	/// </summary>
	/// <param name="character"></param>
	/// <param name="haveEffect"></param>
	private void PlayerBonusEffect(Character_Action character, bool haveEffect)
	{
		if (type == 0) // if sphere is bottling mana
		{
			// add 3.5% to the character's Shield guage
			if (!character.isDead)
			{
				character.shield_guage.AddGuage(0.035f);
				// spawn mana effect to target
				if (haveEffect) CreateManaRestoreEffect(character.transform.position);
				// Rechecks the skill buttons because the added gauge may have completed a point.
				character.CheckSkill();
			}
		}
		else if (type == 1) // if sphere is bottling hitpoint
		{
			// restore character 2% HP of MAX HP
			if (!character.isDead)
			{
				// CeilToInt guarantees at least 1 HP when Stat_Hitpoint is positive: 49 heals 1.
				character.SetHP(Mathf.CeilToInt(character.Stat_Hitpoint * 0.02f));
				// spawn hitpoint effect to target
				if (haveEffect) CreateHitpointRestoreEffect(character.transform.position);
			}
		}
		Destroy (gameObject);
	}
}
