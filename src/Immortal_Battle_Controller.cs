/*
 * Makes a monster evolve on a repeating timer. Update adds up time until evo_delay seconds have
 * passed, then pauses the timer and runs Start_Evolve, which restarts the timer when it ends.
 * Every evolution flashes the monster bright, scales up its three attack ranges and raises its
 * defence. Only the first two stages also swap its textures and grow it.
 */
using UnityEngine;
using System.Collections;

public class Immortal_Battle_Controller : MonoBehaviour {

	private Monster_Action Monster_Stat;

	public int evo_delay;
	private float evo_time;
	private bool time_stop;
	private int evo_count;

	private GameObject Immortal_Score_Panel;
	private Material Main_Material , Core_Material;
	public Texture Main_Stage_2 , Main_Stage_3;
	public Texture Core_Stage_2 , Core_Stage_3;
		
	// Use this for initialization
	void Start () {
		Monster_Stat = gameObject.GetComponent<Monster_Action> ();
		Main_Material = this.gameObject.transform.Find ("M_Doble01").GetComponent<Renderer> ().materials [0];
		Core_Material = this.gameObject.transform.Find ("M_Doble01").GetComponent<Renderer> ().materials [1];
		
	}
	// Update is called once per frame
	void Update () {
		if (!time_stop) {
			if (evo_time < evo_delay) {
				evo_time += Time.deltaTime;
			} else {
				// time_stop blocks further triggers until the coroutine resets it, so two
				// evolutions never run at once.
				evo_count++;
				StartCoroutine (Start_Evolve ());
				time_stop = true;
			}
		}
	}

	IEnumerator Start_Evolve(){
		// Resets the attack timer and blocks manual attacks so the monster idles through the
		// roughly five-second transformation.
		Monster_Stat.Attack_Timer = Monster_Stat.Attack_Cooldown;
		Monster_Stat.canActtack_Manual = false;
		Monster_Stat.SelectActionMode(2,0.5f,"Idle");
		// Colour components far above 1 push the monster toward an overbright flash over 2 s. The
		// wait of just over 2 s lets the flash finish before the textures swap.
		iTween.ColorTo(Monster_Stat.gameObject , iTween.Hash("color" , new Color (30f,30f,30f,1f),"time",2f,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds (2.1f);
		if (evo_count == 1) {
			Main_Material.mainTexture = Main_Stage_2;
			Core_Material.mainTexture = Core_Stage_2;
			yield return new WaitForSeconds (.05f);
			iTween.ScaleTo (Monster_Stat.gameObject, iTween.Hash ("scale", new Vector3 (16, 16, 16), "time", 3, "easetype", iTween.EaseType.linear));
		} else if(evo_count == 2){
			Main_Material.mainTexture = Main_Stage_3;
			Core_Material.mainTexture = Core_Stage_3;
			yield return new WaitForSeconds (.05f);
			iTween.ScaleTo (Monster_Stat.gameObject, iTween.Hash ("scale", new Vector3 (17, 17, 17), "time", 3, "easetype", iTween.EaseType.linear));
		}

		iTween.ColorTo(Monster_Stat.gameObject , iTween.Hash("color" , new Color (1f,1f,1f,1f),"time",3f,"easetype",iTween.EaseType.linear));

		// Scaling truncates to int: a range of 10..15 in slot 0 becomes 18..27. Third and later
		// evolutions skip the texture and size changes but still apply these multipliers.
		Monster_Stat.Attack_min[0] = (int)(Monster_Stat.Attack_min[0] * 1.8f);
		Monster_Stat.Attack_max[0] = (int)(Monster_Stat.Attack_max[0] * 1.8f);
		Monster_Stat.Attack_min[1] = (int)(Monster_Stat.Attack_min[1] * 2f);
		Monster_Stat.Attack_max[1] = (int)(Monster_Stat.Attack_max[1] * 2f);
		Monster_Stat.Attack_min[2] = (int)(Monster_Stat.Attack_min[2] * 1.5f);
		Monster_Stat.Attack_max[2] = (int)(Monster_Stat.Attack_max[2] * 1.5f);

		Monster_Stat.Defence += 1;
		yield return new WaitForSeconds (3f);
		Monster_Stat.canActtack_Manual = true;
		evo_time = 0;
		time_stop = false;
	}
}
