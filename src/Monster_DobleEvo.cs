/*
 * Swaps both textures on child mesh M_Doble01 to an evolution stage; Start must cache the two
 * materials before Start_Evolve runs.
 */
using UnityEngine;

public class Monster_DobleEvo : MonoBehaviour {

	Material Main_Material;
	Material Core_Material;
	public Texture[] Main_Stage;
	public Texture[] Core_Stage;

	// Use this for initialization
	void Start () {
		Main_Material = transform.Find("M_Doble01").GetComponent<Renderer>().materials[0];
		Core_Material = transform.Find("M_Doble01").GetComponent<Renderer>().materials[1];
	}
	
	public void Start_Evolve(int form) {
		// form is one-based, so form 1 uses index 0 of each array.
		Main_Material.mainTexture = Main_Stage [form - 1];
		Core_Material.mainTexture = Core_Stage [form - 1];
	}
}
