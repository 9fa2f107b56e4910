/*
 * Start picks a hatch time of 10 to 19 whole seconds, because the int overload excludes 20, and
 * plays Drop. While the egg is unborn and its hitpoints are above zero, Update accumulates time,
 * then calls ChangeMonsterForm(1) once.
 */
using UnityEngine;

public class Egg_Action : MonoBehaviour {
	public Monster_Action monster_action;
	
	public float MAX_BORNTIME;
	public float current_bornTime;
	
	public bool isBorn;

	// Use this for initialization
	void Start () 
	{
		monster_action = GetComponent<Monster_Action>();
		
		Drop(UnityEngine.Random.Range(10,20));
		gameObject.GetComponent<Animation>().Play("Drop");
	}
	
	// Update is called once per frame
	void Update () {
		if(!isBorn && monster_action.current_hitpoint > 0)
		{
			if(current_bornTime < MAX_BORNTIME)
			{
				current_bornTime += Time.deltaTime;
			}
			else
			{
				isBorn = true;
				current_bornTime = 0f;
				
				monster_action.ChangeMonsterForm(1);
			}
		}
	}
	
	public void Drop(float time)
	{
		MAX_BORNTIME = time;
		current_bornTime = 0f;
	}
}
