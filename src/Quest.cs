/*
 * Unity component holding quest data as strings, with string lists for accept and finish
 * conditions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest : MonoBehaviour {
	public string _id;
	public string _name;
	public string _type;
	public string _multiplier;
	public string _adder;

	public List<string> _accept_conditionList;
	public List<string> finish_conditionList;

}
