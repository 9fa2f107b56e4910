/*
 * Plain data holder for one buff: its identity and display strings, timing, stack and chance
 * values, a Status reference, and the source it came from.
 */
using UnityEngine;

public class BuffData : MonoBehaviour
{
	public string _id;
	public string _name;
	public string _element;
	public string _buffSource;
	public string _buffType;
	public string _attribute;
	public string _buffIconName;
	public string _target;
	public string _target_status_effect_id;
	public string _ref_atr;
	public string _duration_type;
	public float _life_time;
	public float _active_time;
	public float _current_active_time;
	public float _time_to_turn_rate;
	public int _times_remain;
	public int _current_stack;
	public int _max_stack;
	public int _chance;
	public bool _permanent;
	public Status _status;
	public string _source_ref_type;
	public string _source_ref_id;
	
	public string _idCharActiveStatEff;
}
