/*
 * Spawns the effect loaded from resource_path at Left_Char, Right_Char or both, and sets its
 * render queue. The copy is parented only long enough to put it at the character's origin, then
 * unparented so it stays put in the world. The right copy is also turned rotation_y degrees about
 * y relative to Right_Char. A SetRenderQueue on this object is used if present, otherwise one
 * found inside the spawned effect.
 */
using UnityEngine;

public class Test_Effect_emo : MonoBehaviour {

	//================================
	//	Variable
	//================================
	public bool Left_On, Right_On;
	public GameObject Left_Char, Right_Char;
	string resource_path;
	int rotation_y;

	//================================
	//	Main Method
	//================================

	void Start () {
	}

	void Update () {
	}

	//================================
	//	Method
	//================================
	void Gen_Effect () {
		if(Left_On){
			GameObject tmp_pokapoka_happy = (GameObject)Instantiate(Resources.Load(resource_path));
			tmp_pokapoka_happy.transform.parent = Left_Char.transform;
			tmp_pokapoka_happy.transform.localPosition = new Vector3(0,0,0);
			tmp_pokapoka_happy.transform.parent = null;

			SetRenderQueue tmp_SRQ = this.GetComponent<SetRenderQueue>();
			
			if(tmp_SRQ == null){
				tmp_SRQ = tmp_pokapoka_happy.GetComponentInChildren<SetRenderQueue>();
			}
			
			tmp_SRQ.SetRenderQueueWithAllChild_New(tmp_pokapoka_happy.transform, 3100);
		}

		if(Right_On){	
			GameObject tmp_pokapoka_happy = (GameObject)Instantiate(Resources.Load(resource_path));
			tmp_pokapoka_happy.transform.parent = Right_Char.transform;
			tmp_pokapoka_happy.transform.localPosition = new Vector3(0,0,0);
			tmp_pokapoka_happy.transform.localEulerAngles = new Vector3(0,rotation_y,0);
			tmp_pokapoka_happy.transform.parent = null;
			
			SetRenderQueue tmp_SRQ = this.GetComponent<SetRenderQueue>();
			
			if(tmp_SRQ == null){
				tmp_SRQ = tmp_pokapoka_happy.GetComponentInChildren<SetRenderQueue>();
			}
			
			tmp_SRQ.SetRenderQueueWithAllChild_New(tmp_pokapoka_happy.transform, 3100);
		}
	}

} //End Class
