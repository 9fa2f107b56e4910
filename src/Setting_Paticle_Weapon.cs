using UnityEngine;

/// <summary>
/// Has no behaviour; Start is empty.
/// </summary>
public class Setting_Paticle_Weapon : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
