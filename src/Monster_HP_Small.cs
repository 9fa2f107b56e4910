/*
 * Keeps a small NGUI health bar floating above a monster and recolours it by remaining hit points.
 * Each frame Update projects the monster to screen space, rescales that into UI units and lifts
 * the bar by monster size over camera distance. Once hit points reach zero the bar shrinks, fades
 * and destroys itself. Other code calls Update_HP_Bar, SetLevel and SetElement to refresh the
 * fill, label and element sprite.
 */
using UnityEngine;

public class Monster_HP_Small : MonoBehaviour {

	public Monster_Action MonsterStatus;
	UIRoot cameraRoot;
	GameObject mainCam;
	Vector3 TargetPosition;
	Vector3 RATIO;
	float cameraWidth;
	float cameraHeight;
	float dis_obj;
	public UISprite Element;
	public UISprite HP;
	public UISprite Frame;
	public UISprite SphereFrame;
	public UISprite HPBack;
	public UILabel Name;

	bool isRemoveUI=false;

	// Use this for initialization
	void Start () {
		cameraRoot = GameObject.Find("UI").GetComponent<UIRoot>();
		HP.color = new Color (0, 1, 0.835f, 1);
		HP.fillAmount = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if (MonsterStatus.current_hitpoint > 0) {
			dis_obj = Vector3.Distance(MonsterStatus.transform.position,Camera.main.transform.position);
			TargetPosition = Camera.main.WorldToScreenPoint (MonsterStatus.transform.position);
			// Pixels to UI units, e.g. a 1136 manual width on a 568-pixel screen gives 2.
			RATIO = new Vector3((float)cameraRoot.manualWidth/Camera.main.pixelWidth, (float)cameraRoot.manualHeight/Camera.main.pixelHeight, 1);	
			cameraWidth = Camera.main.pixelWidth/2;
			cameraHeight = Camera.main.pixelHeight/2;
			TargetPosition = new Vector3(TargetPosition.x-cameraWidth, TargetPosition.y-cameraHeight, TargetPosition.z);
			TargetPosition = new Vector3(TargetPosition.x*RATIO.x, TargetPosition.y*RATIO.y, TargetPosition.z);
			if(MonsterStatus.Monster_name == "Belphegor"){
				gameObject.transform.localScale = new Vector3(1.3f,1.3f,1f);
				gameObject.transform.localPosition = new Vector3(TargetPosition.x-80, TargetPosition.y + 70 + 70*MonsterStatus.size*(12f/dis_obj), TargetPosition.z);
			}else{
				// The lift falls with distance: at 12 units it is 70 times size, at 24 half that.
				gameObject.transform.localPosition = new Vector3(TargetPosition.x, TargetPosition.y + 70*MonsterStatus.size*(12f/dis_obj), TargetPosition.z);
			}
		} else {
			// The flag starts removal only once; Destroy waits one second so the half-second
			// tweens can finish.
			if (isRemoveUI == false) {
				Destroy(gameObject, 1);
				iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3 (0, 0, 0), 
						"time", 0.5f, "easetype", iTween.EaseType.easeInBack));
				TweenAlpha.Begin (gameObject, 0.5f, 0);
				
				isRemoveUI = true;
			}
		}
	}

	public void Update_HP_Bar() {
		// Fill is the remaining fraction, e.g. 30 of 200 gives 0.15, the red blinking band.
		HP.fillAmount = (float)MonsterStatus.current_hitpoint/(float)MonsterStatus.Hit_point;
		
		if (HP.fillAmount == 1) {
			// Bands above 0.30 restore full alpha once, which stops a blink started in the lowest
			// band.
			TweenAlpha.Begin(HP.gameObject, 0.001f, 1).style = UITweener.Style.Once;
			HP.color = new Color (0, 1, 0.835f, 1);
		}
		
		else if (HP.fillAmount <= 0.99f && HP.fillAmount >= 0.51f) {
			TweenAlpha.Begin (HP.gameObject, 0.001f, 1).style = UITweener.Style.Once;
			HP.color = new Color (0, 1, 0.5f, 1);
		} 
		
		else if (HP.fillAmount <= 0.50f && HP.fillAmount >= 0.31f) {
			TweenAlpha.Begin (HP.gameObject, 0.001f, 1).style = UITweener.Style.Once;
			HP.color = new Color (0.858f, 1, 0, 1);
		} 
		
		else if (HP.fillAmount <= 0.30f && HP.fillAmount >= 0.16f) {
			HP.color = new Color(1, 0.831f, 0, 1);
			TweenColor.Begin(HP.gameObject, 0.6f, new Color(1, 0.5f, 0, 1)).style = UITweener.Style.PingPong;
		} 
		
		else if (HP.fillAmount <= 0.15f) {
			HP.color = new Color(1, 0, 0, 1);
			TweenColor.Begin(HP.gameObject, 0.1f, new Color(1, 0, 0, 1)).style = UITweener.Style.Once;
			TweenAlpha.Begin(HP.gameObject, 0.1f, 0).style = UITweener.Style.PingPong;
		}
	}

	public void SetLevel(int lv){
		Name.text = lv.ToString();
	}

	public void SetElement(string ele){
		Element.spriteName = ele;
	}
}
