/*
 * Unity component holding one reward record; every field, amounts and weights included, is a
 * string, so numbers must be parsed before use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Reward : MonoBehaviour {
	public string _id;
	public string _name;
	public string _type;
	public string _value;
	public string _get_reward_type;
	public string _gold;
	public string _gold_weight;
	public string _gem;
	public string _gem_weight;
	public string _energy;
	public string _energy_weight;
	public string _exp;
	public string _job_exp;
	public string _multilier;
	public string _adder;

	/// <summary>
	/// Item ids, amounts and weights sit in three separate string lists.
	/// </summary>
	public List<string> _reward_item_id;
	public List<string> _reward_item_amount;
	public List<string> _reward_item_weight;
}
