/*
 * Loops an attack in local space. Start lunges, and arrival calls moveBack, which spawns a hit
 * effect under Land_Panel and retreats. Arrival there calls Attack, which lunges again unless
 * isDead is set, so setting isDead ends the loop after the current retreat.
 */
using UnityEngine;

public class EloraTween : MonoBehaviour {

	public bool isDead;
	
	// Use this for initialization
	void Start () 
	{
		// The target works out to local (2077, 1780, 0).
		iTween.MoveTo(gameObject,iTween.Hash("position", new Vector3(-1013 +3090,20+1760,0), "time", 0.3f, "easetype",iTween.EaseType.easeInBack ,"delay",0.2f, "islocal", true,"oncomplete","moveBack"));
	}
	
	// Update is called once per frame
	void Update () {
	}

	void moveBack()
	{
		GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Elora_Hit_tree",typeof(GameObject)));
		effect.transform.parent = GameObject.Find("Land_Panel").transform;
		effect.transform.localPosition = new Vector3(2024f, 1775f , -90);
		
		iTween.MoveTo(gameObject,iTween.Hash("position", new Vector3(70+2090,-20+1775,0), "time", 0.4f, "easetype",iTween.EaseType.easeOutQuad ,"delay",0.2f, "islocal", true,"oncomplete","Attack"));
	}
	
	void Attack()
	{
		if(!isDead)
		{
		iTween.MoveTo(gameObject,iTween.Hash("position", new Vector3(-1013 +3090,20+1760,0), "time", 0.3f, "easetype",iTween.EaseType.easeInBack ,"delay",0.2f, "islocal", true,"oncomplete","moveBack"));
		}	
	}
}
