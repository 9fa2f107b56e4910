/*
 * Runs the offering cutscene. SetOfferingSphereList must be called before Offering, because
 * offeringSphereList sets the count for every loop over SphereList. Offering does one-time setup,
 * assigns each sphere its entry, resets state and starts Begin_Offering. That coroutine swaps the
 * UI camera for the offering camera, spawns the effect and god model, and animates the spheres in.
 * Finish_Reveal then waits until Revealed_Stone equals the list count. CountRevealedStone raises
 * that counter, or OpenAll sets it directly. Back_To_Scene tears everything down and re-enables
 * the UI camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SpecialOffering_Controller : MonoBehaviour
{
	private Game_Sound_Manager SoundManager;
	private PopupPanel_Setting popup_setting;
	private Camera UI_Camera;

	public Reveal_Offering_Sphere[] SphereList;
	public Atlas_ItemIcon_Controller atlas_controller;
	public Camera Offering_Camera;
	public UICamera Offering_UICamera;
	public Collider offeringCollider;
	public GameObject Sphere_Panel;
	public GameObject Result_Effect;
	public GameObject Result_Frame;
	public GameObject Tap_Continue;
	public GameObject Open_All_Button;
	public GameObject Exit_Button;
	public GameObject Sphere_Result;
	public int Revealed_Stone;
	public bool isGodOffering;

	private GameObject Offering_Effect;
	private GameObject Offering_God;
	private List<string> offeringSphereList;
	private float delayTime;
	/// <summary>
	/// Makes GetAllComponent run its lookups and sphere darkening only on the first call.
	/// </summary>
	private bool isGetComponent;

	//***********************************
	//             Main Method
	//***********************************

    void GetAllComponent()
    {
    	if (!isGetComponent)
    	{
	    	Offering_Camera.enabled = false;
		    Offering_UICamera.enabled = false;
	    	UI_Camera = GameObject.Find("UI_Root/Camera").GetComponent<Camera>();
	    	SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
	    	popup_setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();

	    	for (int i=0; i<SphereList.Length; i++)
	    	{
	    		// Spheres start dark grey and are tweened to white in Begin_Offering.
	    		TweenColor.Begin(SphereList[i].gameObject, 0, new Color(0.1f,0.1f,0.1f,1));
	    	}
			delayTime = 0.05f;
			isGetComponent = true;
    	}

    }

    public void SetOfferingSphereList(List<string> newList, bool _isGodOffering)
    {
    	offeringSphereList = newList;
    	isGodOffering = _isGodOffering;
    }

    public void Offering()
    {
    	GetAllComponent();
    	Sphere_Panel.SetActive(true);
    	SetSphereIdToRevealSphere();
    	// Resets Revealed_Stone to 0 before Begin_Offering starts, so Finish_Reveal cannot pass
    	// early on a repeat offering.
    	Clear_All();
    	StartCoroutine(Begin_Offering());
    }

    private void Clear_All()
    {
    	if (Offering_Effect != null)
    	Destroy(Offering_Effect);
    	if (Offering_God != null)
    	Destroy(Offering_God);
    	TweenAlpha.Begin(Sphere_Panel, 0, 0f);
    	TweenScale.Begin(Open_All_Button, 0.1f, new Vector3(0,0,0));
    	TweenScale.Begin(Exit_Button, 0.1f, new Vector3(0,0,0));
    	for (int i=0; i<SphereList.Length; i++)
    	{
    		SphereList[i].isOpen = false;
    		SphereList[i].Destroy_Effect();
    		SphereList[i].HideSphere();
    	}
    	Revealed_Stone = 0;
    }

    public void OpenAll()
    {
    	Sphere_Panel.SetActive(true);
    	StartCoroutine(RevealAllSphere());
    	// Runs in parallel with the reveal. The counter is set after a fixed 1 s, whatever the
    	// reveal's progress, and that releases Finish_Reveal.
    	StartCoroutine(CountRevealAllSphere());
    }

    IEnumerator CountRevealAllSphere()
    {
    	yield return new WaitForSeconds(1f);
		Revealed_Stone = offeringSphereList.Count;
    }

    IEnumerator RevealAllSphere()
    {
    	TweenScale.Begin(Open_All_Button, 0.1f, new Vector3(0,0,0));
    	yield return new WaitForSeconds(delayTime);
    	for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		SphereList[i].RevealSphere();
    		// Gaps get longer toward the end. For 9 spheres they total 4×0.05 + 4×0.1 + 0.4 = 1.0
    		// s, and index 9 onward reveals with no wait.
    		if (i < 4)
    			yield return new WaitForSeconds(delayTime);
    		else if (i < 6)
    			yield return new WaitForSeconds(0.1f);
    		else if (i < 8)
    			yield return new WaitForSeconds(0.1f);
    		else if (i < 9)
    			yield return new WaitForSeconds(0.4f);
    	}
    }

    IEnumerator Begin_Offering()
    {
    	offeringCollider.enabled = true;
    	Result_Effect.SetActive(false);
    	Result_Frame.SetActive(false);
    	Sphere_Panel.SetActive(true);
    	// Continue prompt is collapsed to zero height until needed.
    	Tap_Continue.transform.localScale = new Vector3(0.8f, 0, 1);

		SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SHOP_OFFERING);
    	yield return new WaitForSeconds(0.3f);

		// From here the offering camera renders the scene in place of the UI camera.
		UI_Camera.enabled = false;
		Offering_Camera.gameObject.SetActive(true);
		Offering_Camera.enabled = true;
		Offering_UICamera.enabled = true;

		// The effect prefab depends on isGodOffering: god or spirit.
		if (!isGodOffering)
		Offering_Effect = Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_Effect_spirit", typeof(GameObject))) as GameObject;
		else
		Offering_Effect = Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_Effect_god", typeof(GameObject))) as GameObject;
		Offering_Effect.transform.parent = Offering_Camera.transform.parent;
		Offering_Effect.transform.localPosition = new Vector3(0, 0, 0);
		// Back_To_Scene also destroys objects by this name and by "God_Model".
		Offering_Effect.name = "Offering_Effect";

		yield return new WaitForSeconds(1.2f);
		Offering_God = Instantiate(Resources.Load("Prefabs/CutScene/Offering/Offering_God", typeof(GameObject))) as GameObject;
		Offering_God.transform.parent = Offering_Camera.transform.parent;
		Offering_God.transform.localPosition = new Vector3(0, 0, 0);
		Offering_God.transform.localScale = new Vector3(2, 2, 2);
		Offering_God.name = "God_Model";

		yield return new WaitForSeconds(3.15f);

		// Panel grows from 0.1 scale while fading in.
		iTween.ScaleFrom(Sphere_Panel, iTween.Hash("scale", new Vector3(0.1f,0.1f,1), "time", 0.76f, "easetype", iTween.EaseType.easeOutQuad));
		TweenAlpha.Begin(Sphere_Panel, 0.1f, 1.0f);
		for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		float randomDelayTime = 0;
    		// Staggers the fly-out: indices 1 and 4 wait 0.08 s, indices 2, 3, 6 and 7 wait 0.1 s,
    		// the rest start at once.
    		if (i == 1 || i == 4)
    			randomDelayTime = 0.08f;
    		else if (i == 2 || i == 3 || i == 6 || i == 7)
    			randomDelayTime = 0.1f;
			// MoveFrom the local origin, so the spheres fly out from the centre to their set
			// places.
			iTween.MoveFrom(SphereList[i].gameObject, iTween.Hash("position", new Vector3(0,0,0), "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true, "delay", randomDelayTime));
    	}

    	yield return new WaitForSeconds(0.2f);
		for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		TweenColor.Begin(SphereList[i].gameObject, 0.3f, new Color(1,1,1,1));
    	}

    	yield return new WaitForSeconds(0.4f);
    	for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		SphereList[i].CreateEffect();
    	}

    	TweenScale.Begin(Open_All_Button, 0.1f, new Vector3(0.57f, 0.57f, 1));

    	for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		float randomTime = UnityEngine.Random.Range(0.03f, 0.05f);
    		// Endless ping-pong bob with a random 0.03–0.05 height, started 0.08 s apart per
    		// sphere.
    		iTween.MoveBy(SphereList[i].gameObject, iTween.Hash("y", randomTime, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
    		yield return new WaitForSeconds(0.08f);
    	}
    	// Finish_Reveal starts only after every sphere is bobbing.
    	StartCoroutine(Finish_Reveal());
    }

    IEnumerator Finish_Reveal()
    {
    	// Needs exact equality with the list count.
    	yield return new WaitUntil(()=>Revealed_Stone == offeringSphereList.Count);
    	yield return new WaitForSeconds(0.2f);
    	TweenScale.Begin(Exit_Button, 0.1f, new Vector3(0.57f, 0.57f, 1));
    	// Hides the open-all button once every sphere is revealed.
    	TweenScale.Begin(Open_All_Button, 0.1f, new Vector3(0, 0, 1));
    }

    public void CountRevealedStone(bool isOpen)
    {
    	// Counts only spheres not yet open, so tapping an open sphere adds nothing.
    	if (!isOpen)
    	Revealed_Stone += 1;
    }

    private void SetSphereIdToRevealSphere()
    {
    	for (int i=0; i<offeringSphereList.Count; i++)
    	{
    		StartCoroutine(SphereList[i].SetOfferingSphere(offeringSphereList[i]));
    	}
    }

    private void ShowPopup(string desc)
    {
    	popup_setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(desc), false, false);
    	popup_setting.PlayTweenScale(true);
    }

	public void Back_To_Scene()
	{
		// Destroys by name as well as by reference.
		Destroy(GameObject.Find("God_Model"));
		Destroy(GameObject.Find("Offering_Effect"));
		if (Offering_God != null)
		Destroy(Offering_God);
		Tap_Continue.transform.localScale = new Vector3(0.8f, 0, 1);
		Sphere_Panel.SetActive(false);
		Sphere_Result.SetActive(false);
		Result_Effect.SetActive(false);
		Result_Frame.SetActive(false);		
		Offering_Camera.enabled = false;
		Offering_UICamera.enabled = false;
		offeringCollider.enabled = false;
		// Re-enables the UI camera disabled in Begin_Offering.
		UI_Camera.enabled = true;
	}
}
