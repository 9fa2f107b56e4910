/*
 * Holds a character's identity, levels, experience and gold as strings, along with a Status.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
	public string _id;
	public string _name;
	public string _lv;
	public string _lv_job;
	public string _exp;
	public string _exp_job;
	public string _gold;
	
	public Status _status;
}
