/*
 * Holds one on/off flag per status condition for the object it is attached to.
 */
using UnityEngine;

public class AbnormalStatus : MonoBehaviour
{
	public bool isPosion;
	public bool isBurn;
	public bool isStun;
	public bool isSleep;
	public bool isSlow;
	public bool isWeaponBreak;
	public bool isShileBreak;
	public bool isSilent;
}
