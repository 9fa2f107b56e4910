/*
 * Holds one effect's id, chance and life time as unparsed strings.
 */
using UnityEngine;

public class BuffEffect : MonoBehaviour
{
	public string _id;
	public string _chance;
	public string _life_time;
}
