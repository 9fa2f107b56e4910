/*
 * Stores one status effect definition as strings, most filled from XML attributes by
 * StatusEffectManager.createWithXml, with a Status holding its stat values.
 */
using UnityEngine;

public class StatusEffect : MonoBehaviour
{
	public string _id;
	public string _code;
	public string _name;
	public string _type;
	public string _maxstack;
	public string _attribute;
	public string _atr_affect_type;
	public string _ref_atr;
	public string _atr_value;
	public string _target;
	public string _duration_type;
	public string _duration_value;
	public string _chance;
	public string _target_status_effect_id;
	public string _time_to_turn_rate;
	public string _active_time;

	public string _element;

	public Status _status;


	
}
