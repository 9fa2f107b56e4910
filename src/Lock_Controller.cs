/*
 * Keeps a target-lock marker over the monster the battle player is engaged with. Each frame it
 * projects the monster's world position into the UI root's coordinate space. It first waits for
 * the MainCharacter object to exist, then follows player.Monster. HideTarget and ShowTarget switch
 * both the marker and the per-frame update on and off.
 */
using UnityEngine;
using System.Collections;

public class Lock_Controller : MonoBehaviour {
	public GameObject Target_Lock;
	private UIRoot cameraRoot;
	private GameObject mainCam;
	private Character_Action player;
	private Vector3 TargetPosition;
	private Vector3 RATIO;
	private float cameraWidth;
	private float cameraHeight;
	private float dis_obj;
	private bool isHide;

	void  Start (){
		cameraRoot = GameObject.Find ("UI").GetComponent<UIRoot> ();
		StartCoroutine (GetPlayerComponent ());
	}
	IEnumerator GetPlayerComponent ()
	{
		yield return new WaitUntil (() => GameObject.Find ("MainCharacter") != null);	
		player = (Character_Action)GameObject.Find ("MainCharacter").GetComponent ("Character_Action");
	}

	void  Update (){
		if (Camera.main != null && player != null && player.Monster != null && isHide == false) {
			dis_obj = Vector3.Distance(player.Monster.transform.position,Camera.main.transform.position);

			// The screen position is shifted to a centre origin, then scaled to the root's manual
			// size. On a 1920-wide screen with manualWidth 960, screen x 1440 becomes (1440 - 960)
			// * 0.5 = 240.
			TargetPosition = Camera.main.WorldToScreenPoint (player.Monster.transform.position);
			RATIO = new Vector3 ((float)cameraRoot.manualWidth / (float)Camera.main.pixelWidth, (float)cameraRoot.manualHeight / (float)Camera.main.pixelHeight, 1f);
			cameraWidth = Camera.main.pixelWidth / 2;
			cameraHeight = Camera.main.pixelHeight / 2;
			TargetPosition = new Vector3 (TargetPosition.x - cameraWidth, TargetPosition.y - cameraHeight, TargetPosition.z);  
			TargetPosition = new Vector3 (TargetPosition.x * RATIO.x, TargetPosition.y * RATIO.y, TargetPosition.z);

			if( player.Monster.Monster_name == "Belphegor"){
				// The marker is raised higher for bigger or closer monsters, because the offset
				// scales with size and with 12 divided by camera distance.
				Target_Lock.transform.localPosition = new Vector3 (TargetPosition.x - 80, TargetPosition.y + 70 + 30 * Mathf.Abs (player.Monster.size) * (12 / dis_obj), TargetPosition.z);
			}else{
				Target_Lock.transform.localPosition = new Vector3 (TargetPosition.x , TargetPosition.y + 30 * Mathf.Abs (player.Monster.size) * (12 / dis_obj), TargetPosition.z);
			}
			// Scale grows with size and distance and is capped at 3.2. Size 3.5 at distance 15
			// gives 0.25 + 1 + 1 = 2.25.
			float scale = 0.25f + (Mathf.Abs(player.Monster.size)/3.5f)+(dis_obj/15f);
			if(scale > 3.2f){
				scale = 3.2f;
			}
			Target_Lock.transform.localScale = new Vector3(scale, scale, 1f );
		}
	}

	public void HideTarget()
	{
		Target_Lock.SetActive (false);
		isHide = true;
	
	}
	public void ShowTarget()
	{
		Target_Lock.SetActive (true);
		isHide = false;
	}


}
