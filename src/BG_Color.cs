/*
 * Drives the dungeon background sprite and camera panning. While the left mouse button is held,
 * each frame moves the camera against the mouse movement and clamps it to the bounds in
 * Dungeon_Data, unless dragging is disallowed or force-locked. Set_BGDungeon, run as a coroutine,
 * loads the place's background atlas and tints the sprite for day or night. It then swaps the
 * environment effect prefab and finally sets isFinishLoadBG. Start must run first, because the
 * coroutine uses time_manager and never looks it up itself.
 */
using UnityEngine;
using System.Collections;

public class BG_Color : MonoBehaviour {

	public Atlas_Dungeon_Controller dungeon_atlas_controller;
	public UISprite BGSprite;

	/// <summary>
	/// Set only at the very end of Set_BGDungeon and never cleared here, so it stays true after the
	/// first load.
	/// </summary>
	public bool isFinishLoadBG;

	Vector3 startPoint;
	Vector3 currentPoint;
	Game_Time_Manager time_manager;
	Dungeon_Data dungeon_data;
	Camera currentCamera;
	GameObject effect_object;
	GameObject Effect_Environment;

	/// <summary>
	/// Dragging needs isAllowDragCamera true and isForceLockDrag false. The two are toggled by
	/// separate method pairs, so a force lock blocks dragging whatever the allow flag says.
	/// </summary>
	bool isAllowDragCamera;
	bool isForceLockDrag;
	bool isGetComponent;

	/// <summary>
	/// Collaborators are found by scene object name. Those objects must exist at this point, or
	/// GetComponent is called on null.
	/// </summary>
	void Start () {
		time_manager = GameObject.Find ("Game_System_Manager").GetComponent<Game_Time_Manager> ();
		currentCamera = GameObject.Find ("Camera").GetComponent<Camera> ();
		dungeon_data = GameObject.Find ("DungeonRoot").GetComponentInChildren<Dungeon_Data> ();
		dungeon_atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_Dungeon_Controller> ();
		BGSprite = this.gameObject.GetComponent<UISprite> ();
		isAllowDragCamera = true;
		isForceLockDrag = false;
		isGetComponent = true;
	}

	void Update () {
		// On the press frame the start point is recorded before the update runs, so the first pan
		// step is a zero delta.
		if (isAllowDragCamera && !isForceLockDrag) {
			if (Input.GetMouseButtonDown (0)) {
				MovingDungeon_Start ();
			}
			if (Input.GetMouseButton (0)) {
				MovingDungeon_Update ();
			}
		}
	}

	void MovingDungeon_Start () {
		// Retries the lookup here in case Dungeon_Data could not be found when Start ran.
		if (dungeon_data == null) {
			dungeon_data = GameObject.Find ("DungeonRoot").GetComponentInChildren<Dungeon_Data> ();
		}
		startPoint = Input.mousePosition;
	}

	void MovingDungeon_Update () {
		if (currentCamera == null || dungeon_data == null) {
			return;		
		}
		// The delta is per frame, because startPoint moves to the current mouse position each
		// time. For example, moving from (100,200) to (130,190) gives (30,-10): the camera's local
		// x drops by 30 and y rises by 10, so the view follows the drag.
		currentPoint = Input.mousePosition - startPoint;
		startPoint = Input.mousePosition;
		float x = currentCamera.transform.localPosition.x - currentPoint.x;
		float y = currentCamera.transform.localPosition.y - currentPoint.y;
		currentCamera.transform.localPosition = new Vector3 (x, y, currentCamera.transform.localPosition.z);
		// The move is applied in local space, but the clamp checks world position against the
		// Dungeon_Data bounds. Each axis and each side is clamped on its own.
		if (currentCamera.transform.position.x > dungeon_data.dungeon_maxX) {
			currentCamera.transform.position = new Vector3 (dungeon_data.dungeon_maxX, currentCamera.transform.position.y,currentCamera.transform.position.z);
		}
		if (currentCamera.transform.position.x < dungeon_data.dungeon_minX) {
			currentCamera.transform.position = new Vector3 (dungeon_data.dungeon_minX, currentCamera.transform.position.y,currentCamera.transform.position.z);
		}
		if (currentCamera.transform.position.y > dungeon_data.dungeon_maxY) {
			currentCamera.transform.position = new Vector3 (currentCamera.transform.position.x , dungeon_data.dungeon_maxY ,currentCamera.transform.position.z);
		}
		if (currentCamera.transform.position.y < dungeon_data.dungeon_minY) {
			currentCamera.transform.position = new Vector3 (currentCamera.transform.position.x , dungeon_data.dungeon_minY ,currentCamera.transform.position.z);
		}
	}

	public bool GetAllowDragCam(){
		return isAllowDragCamera;
	}

	public void AllowDragCam(){
		this.isAllowDragCamera = true;
	}

	public void NotAllowDragCam(){
		this.isAllowDragCamera = false;
	}

	public void SetForceLockDrag(bool newisForceLockDrag){
		this.isForceLockDrag = newisForceLockDrag ;
	}

	public bool GetForceLockDrag(){
		return isForceLockDrag;
	}

	public void LockDrag(){
		SetForceLockDrag (true);
	}

	public void UnlockDrag(){
		SetForceLockDrag (false);
	}

	/// <summary>
	/// Set_BGDungeon re-finds the atlas controller and dungeon data if they are missing. It still
	/// relies on BGSprite and time_manager from Start.
	/// </summary>
	public IEnumerator Set_BGDungeon () {

		if (dungeon_atlas_controller == null) {
			dungeon_atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_Dungeon_Controller> ();
		}

		if (dungeon_data == null) {
			dungeon_data = GameObject.Find ("DungeonRoot").GetComponentInChildren<Dungeon_Data> ();
		}
		// The callback puts the loaded atlas straight onto the sprite. The sprite name is set only
		// after the yield, so "DungeonBG" is resolved in the new atlas.
		yield return StartCoroutine(dungeon_atlas_controller.SelectDungeonAtlas(dungeon_data.dungeon_placeName, x => BGSprite.atlas = x));
		BGSprite.spriteName = "DungeonBG";
		// The same day/night flag picks both the tint and the effect prefab below.
		bool isDay = time_manager.IsDayTime();
		if (isDay) {
			// By day the colour and both gradient ends are plain white, so no tint. By night a
			// light blue colour combines with darker purple-blue gradient ends.
			BGSprite.color = new Color (1f, 1f, 1f, 1f);
			BGSprite.gradientTop = new Color (1f, 1f, 1f, 1f);
			BGSprite.gradientBottom = new Color (1f, 1f, 1f, 1f);
		} else {
			BGSprite.color = new Color (0.68f, 0.85f, 1f, 1f);
			BGSprite.gradientTop = new Color (0.42f, 0.40f, 0.76f, 1f);
			BGSprite.gradientBottom = new Color (0.35f, 0.43f, 0.63f, 1f);				
		}

		//Effect.
		if (Effect_Environment != null) {
			// Removes the effect from an earlier call so repeated loads don't stack. A place that
			// matches no branch below ends up with no new effect.
			Destroy (Effect_Environment);
		}
		// Most effects sit at the world origin. Chapter02 by day, Chapter03 by night and Cave are
		// parented to "UI/Camera" instead, so they move with the camera; two of them also get a
		// local offset and rotation.
		if (dungeon_data.dungeon_placeName == "Chapter01") {
			if (isDay) {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_OrgaHill_day", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			} else {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_OrgaHill_night", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			}
		} else if (dungeon_data.dungeon_placeName == "Chapter02") {
			if (isDay) {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_SleepForest_day(edit)", typeof(GameObject))); 
				Effect_Environment.transform.parent = GameObject.Find ("UI/Camera").transform;
				Effect_Environment.transform.localPosition = new Vector3 (240f, 115f, -400f);
				Effect_Environment.transform.localEulerAngles = new Vector3 (15f, 90f, 0f);
			} else {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_SleepForest_night", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			}
		}
		// This starts a new if chain rather than an else-if. Because the place names differ, at
		// most one branch still creates an effect.
		if (dungeon_data.dungeon_placeName == "Chapter03") {
			if (isDay) {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_Epataros_day", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			} else {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_Epataros_night", typeof(GameObject))); 
				Effect_Environment.transform.parent = GameObject.Find ("UI/Camera").transform;
				Effect_Environment.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}
		}
		if (dungeon_data.dungeon_placeName == "Chapter04") {
			if (isDay) {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_GoblinDen_day", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			} else {
				Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_GoblinDen_night", typeof(GameObject))); 
				Effect_Environment.transform.position = new Vector3 (0f, 0f, 0f);
			}
		} else if (dungeon_data.dungeon_placeName == "Cave") {
			// Cave reuses the Chapter02 daytime prefab and placement whatever the time of day.
			Effect_Environment = (GameObject)Instantiate (Resources.Load ("Prefabs/Effect/Dungeon/Environment/Effect_Dungeon_Env_SleepForest_day(edit)", typeof(GameObject))); 
			Effect_Environment.transform.parent = GameObject.Find ("UI/Camera").transform;
			Effect_Environment.transform.localPosition = new Vector3 (240f, 115f, -400f);
			Effect_Environment.transform.localEulerAngles = new Vector3 (15f, 90f, 0f);
		}
		
		
		// Nothing in this method catches failures, so an exception earlier leaves the flag false.
		isFinishLoadBG = true;
	}
}
