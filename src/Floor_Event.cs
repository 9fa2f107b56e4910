/*
 * Tags a floor with an event kind; Start overwrites any inspector values with trap 30, regen 50,
 * one chest.
 */
using UnityEngine;

public class Floor_Event : MonoBehaviour {

	public enum Event_Type {
		Trap,
		Chest,
		Battle,
		Regen_well,
		Random_event,
		Boss,
		Exit,
		Cross_Road,
		Mining,
		Fishing,
		Harvesting,
		Special_Event,
		MiniBoss
	}

	public Event_Type Type;

	public int Trap_power;
	public int Regen_power;
	public int Chest_Number;

	void Start () {
		Trap_power = 30;
		Regen_power = 50;
		Chest_Number = 1;
	}


	void Update () {
	
	}

}
