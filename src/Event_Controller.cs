/*
 * Builds the lobby's event area: it unlocks the pvp, tournament, dungeon and immortal-boss entries
 * from the active game events, and fills a scrolling row of event-shop banners that slides by
 * itself. In client or empty game mode, Start unlocks pvp and tournament directly. In server mode,
 * Get_EventList sends a request and Set_EventList applies an event list. GetEventShop requests the
 * "event" shop list; GetEventShopResult(List<int>) then loads one banner per shop id from an asset
 * bundle, waits until every id is handled, and either hides the panel or shows it with page
 * bullets and a five-second auto slide. The counters and the SpringPanel target tie the loading,
 * bullets and sliding together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Event_Controller : MonoBehaviour{
	/// <summary>
	/// Width of one banner page in scroll units; page k sits at a SpringPanel target x of -240 * k.
	/// </summary>
	private const float BANNERSIZE = 240f;

	public GameObject BULLET_PROTOTYPE;
	public Button_Home_Lock[] eventButton;
	public CashShop_Controller cashShop_controller;
	public Back_to_map pvpEvent;
	public Back_to_map towerEvent;
	public Back_to_map dungeonEvent;
	public Back_to_map immortalEvent;
	public GameObject eventShopParent;
	public GameObject eventScrollBulletParent;
	public GameObject eventScrollActiveBullet;
	public GameObject extraEventShopParent;
	public UIScrollView scrollView;
	public UISprite eventShopFrame;

	/// <summary>
	/// Guards GetAllComponent so the scene lookups run once, whichever of Start or GetEventShop
	/// runs first.
	/// </summary>
	public bool isGetComponent;
	/// <summary>
	/// These flags are only ever set to true, by Start or CheckCurrentEvent; SetCurrentEvent
	/// unlocks each matching Back_to_map entry when its flag is set.
	/// </summary>
	public bool havePvp;
	public bool haveTournament;
	public bool haveDungeon;
	public bool haveImmortalBoss;
	
	private ShopSystem_Service shop_service;
	private EventSystem_Service event_service;
	private UserDataManager user_manager;
	private CharacterManager character_manager;
	private EventDataManager event_manager;
	private ShopManager shop_manager;
	private GameInstantiateUtility gameInstantiateUtility;
	private SpringPanel autoSlideSpring;
	
	private List<com.pelroFen.chaosSphere.common.networkObject.GameEvent> gameEventList;

	private IEnumerator currentAutoSlide;
	/// <summary>
	/// countEventShop counts shop ids whose handling is done, whether skipped, rejected or loaded;
	/// countShowEventShop counts banners placed in the scrolling row.
	/// </summary>
	private int countEventShop;
	private int countShowEventShop;

	// Use this for initialization
	void Start () {
		if(!isGetComponent){
			GetAllComponent();
		}

		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty){
			havePvp = true;
			haveTournament = true;
			SetCurrentEvent();
		}
	}
	
	private void GetAllComponent(){
		isGetComponent = true;
		
		shop_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service> ();
		event_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<EventSystem_Service> ();
		user_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<UserDataManager> ();
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
		event_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<EventDataManager> ();
		shop_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<ShopManager> ();
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();

		HideEventShop();
	}
	
	private void CheckCurrentEvent(){
		// The reset call comes before the loop, so the character's current events are rebuilt from
		// this list alone; ids with no EventData are ignored.
		character_manager.editPlayerCharacterCurrentGameEvent (null, true);
		for (int i = 0; i < gameEventList.Count; i++) {
			EventData tempEventData = event_manager.Get_EventDataById (gameEventList [i].getEventId().ToString());
			if (tempEventData != null) {
				character_manager.editPlayerCharacterCurrentGameEvent (tempEventData, false);
				if(tempEventData._type == "pvp"){
					havePvp = true;
				}
				if(tempEventData._type == "tournament"){
					haveTournament = true;
				}
				if(tempEventData._type == "dungeon"){
					haveDungeon = true;
				}
				
				if(tempEventData._type == "immortal_boss"){
					haveImmortalBoss = true;
				}
			}
		}
	}
	
	private void SetCurrentEvent(){	
		for (int i = 0; i < eventButton.Length; i++) {
			// Buttons unlock by the current character's tutorial progress, not by the event list.
			eventButton[ i ].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
		}
		if(pvpEvent != null){
			pvpEvent.SetLock(!havePvp, string.Empty);
		}
		if(towerEvent != null){
			towerEvent.SetLock(!haveTournament, string.Empty);
		}
		if(dungeonEvent != null){
			dungeonEvent.SetLock(!haveDungeon, string.Empty);
		}
		if(immortalEvent != null){
			immortalEvent.SetLock(!haveImmortalBoss, string.Empty);
		}
	}

	public void Get_EventList(){
		if (PlayerPrefs.GetString ("GAME_MODE") == "SERVER") {
			event_service.sendGetEventList (this);
		}
	}

	public void GetEventShop(){
		if(!isGetComponent){
			GetAllComponent();
		}
		shop_service.SetEventShopButton(this);
		shop_service.sendGetAvailableShopList("event", string.Empty);
	}

	private void ClearOldShop(){
		NGUITools.DestroyChildren(eventShopParent.transform);
	}

	public IEnumerator GetEventShopResult(List<int> shopIdList){
		countEventShop = 0;
		countShowEventShop = 0;

		ClearOldShop();

		List<Shop> shopList = new List<Shop>();
		for(int i = 0; i < shopIdList.Count; i++){
			// A shop id missing from the shop manager is skipped but still counted so the wait below can end.
			Shop findShop = shop_manager._list.Find(x => x._id == shopIdList[i].ToString());
			if(findShop != null){
				shopList.Add(findShop);
			}else{
				countEventShop++;
			}
		}

		// Highest level first; every _level must parse as an int or int.Parse throws.
		shopList.Sort((x, y) => int.Parse(y._level).CompareTo(int.Parse(x._level)));

		for(int i = 0; i < shopList.Count; i++){
			GetEventShopResult(int.Parse(shopList[i]._id));
		}

		// Each id adds one to countEventShop: a missing id here, a level outside 1–4 and 9 at
		// once, and a level 1–4 or 9 id when its banner load ends, so this waits for every load to
		// finish.
		yield return new WaitUntil(() => countEventShop == shopIdList.Count);

		// childCount is checked too because a level 1–4 id is counted as shown even when its
		// banner failed to load.
		if(countShowEventShop == 0 || eventShopParent.transform.childCount == 0){
			HideEventShop();
		}else{
			ShowEventShop();
			CreateBullet();
			SetBulletPosition(eventScrollActiveBullet, 0, countShowEventShop, true);


			if(countShowEventShop > 1){
				// The row is offset by half a banner per extra banner; with 3 banners x is 120 * 2
				// = 240.
				eventShopParent.transform.localPosition = new Vector3(120 * (countShowEventShop - 1), 0, 0);
				eventShopParent.GetComponent<UIGrid>().enabled = true;
				// Dragging cancels the timer, and when the scroll comes to rest the timer restarts
				// from the page it stopped on.
				scrollView.onDragStarted += StopAutoSlide;
				scrollView.onStoppedMoving += StartAutoSlide;
				StartAutoSlide();
			}else{
				eventShopParent.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void StopAutoSlide(){
		if(currentAutoSlide != null){
			StopCoroutine(currentAutoSlide);
			currentAutoSlide = null;
		}
	}

	private void StartAutoSlide(){
		if(autoSlideSpring == null){
			autoSlideSpring = eventShopParent.transform.parent.GetComponent<SpringPanel>();
		}
		// Page index from the spring target: -480 / -240 gives page 2; a positive target or one
		// past the last page falls back to page 0.
		int eventShopId = Mathf.FloorToInt(Mathf.RoundToInt(autoSlideSpring.target.x) / -BANNERSIZE);
		if(eventShopId > countShowEventShop - 1 || eventShopId < 0){
			eventShopId = 0;
		}
		SetBulletPosition(eventScrollActiveBullet, eventShopId, countShowEventShop, true);

		// Stopping first keeps at most one AutoSlide coroutine running.
		StopAutoSlide();

		if(currentAutoSlide == null){
			currentAutoSlide = AutoSlide();
			StartCoroutine(currentAutoSlide);
		}
	}

	private void CreateBullet(){
		for(int i = 0 ; i < countShowEventShop; i++){
			var newBullet = Instantiate (BULLET_PROTOTYPE) as GameObject;
			newBullet.name = "bullet" + (i + 1);
			newBullet.transform.parent = eventScrollBulletParent.transform;
			SetBulletPosition(newBullet, i, countShowEventShop);
		}
	}

	private void SetBulletPosition(GameObject bullet, int currentBullet, int maxBullet, bool isActiveBullet = false){
		float bulletWidth = 18;
		// Centers the bullets around x = 0; with 3 bullets the first position is -27, so bullets
		// 0, 1 and 2 land at -18, 0 and 18.
		float bulletFirstPos = bulletWidth * maxBullet / -2;
		float newBulletLocalPosX = bulletFirstPos + bulletWidth * currentBullet + bulletWidth / 2;
		if(!isActiveBullet){
			bullet.transform.localPosition = new Vector3(newBulletLocalPosX, 0, 0);
		}else{
			bullet.transform.localPosition = new Vector3(newBulletLocalPosX, -0.5f, 0);
		}
	}

	private IEnumerator AutoSlide(){
		yield return new WaitForSeconds(5);

		if(autoSlideSpring == null){
			autoSlideSpring = eventShopParent.transform.parent.GetComponent<SpringPanel>();
		}
		
		// Advances one page left; with 3 pages a target of -480 gives -720, which is page 3 and is
		// past the last, so the slide wraps to 0.
		float newPos = Mathf.RoundToInt(autoSlideSpring.target.x) + -BANNERSIZE;
		int eventNumber = Mathf.Abs(Mathf.RoundToInt(newPos / BANNERSIZE));
		if(eventNumber > countShowEventShop - 1){
			newPos = 0;
			eventNumber = 0;
		}

		autoSlideSpring.target.x = newPos;
		// Enabling the SpringPanel makes it animate toward the new target.
		autoSlideSpring.enabled = true;
		SetBulletPosition(eventScrollActiveBullet, eventNumber, countShowEventShop, true);
		// Restarting from the new target repeats the five-second cycle indefinitely.
		StartAutoSlide();
	}

	public void GetEventShopResult(int shopId){
		if (shopId != 0) {
			Shop findShop = shop_manager._list.Find(x => x._id == shopId.ToString());
			bool isClientShop = false;
			if (!isClientShop) {
				// Level 9 banners go to the extra parent and stay out of the scrolling row and its
				// bullets; levels 1–4 join the row.
				if (findShop._level == "9") {
					StartCoroutine (CreateEventShop (shopId, extraEventShopParent));
				} else if (findShop._level == "1" || findShop._level == "2" || findShop._level == "3" || findShop._level == "4") {
					StartCoroutine (CreateEventShop (shopId, eventShopParent));
					countShowEventShop++;
				} else {
					countEventShop++;
				}
			} else {
				countEventShop++;
			}
		}else{
			// A shop id of 0 hides the event shop.
			HideEventShop();
		}
	}
	
	private IEnumerator CreateEventShop(int shopId, GameObject parentObject) {
		string assetBundleName = "eventdungeonshopbanner_prefab_bundle";
		string assetName = "Event_Button_" + shopId;
		
		GameObject newShop = null;
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(assetBundleName, assetName, parentObject, 
		                                                                                         x=>{newShop = x;}));
		if(newShop != null){
			newShop.name = assetName;
			newShop.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
			newShop.transform.localPosition = Vector3.zero;
			EventShop_Button eventShopButtonComponent = newShop.GetComponent<EventShop_Button>();
			eventShopButtonComponent.SetEventShopId(shopId);
		}

		// Counted even when the load returned null, so the wait in GetEventShopResult can still
		// end.
		countEventShop++;
	}
	
	public void Set_EventList(List<com.pelroFen.chaosSphere.common.networkObject.GameEvent> newGameEventList){
		gameEventList = newGameEventList;
		
		CheckCurrentEvent ();	// init || update event
		SetCurrentEvent ();
	}
	
	public bool CheckFinishGetEvent(){
		return event_service.Get_FinishGetEvent ();
	}

	public bool GetFinishShop(){
		return shop_service.Get_FinishGetShop ();
	}

	private void HideEventShop(){
		// Toggling the grandparent hides or shows the whole scroll panel together with its
		// banners.
		eventShopParent.transform.parent.parent.gameObject.SetActive(false);
		eventShopFrame.alpha = 0;
	}

	private void ShowEventShop(){
		eventShopParent.transform.parent.parent.gameObject.SetActive(true);
		eventShopFrame.alpha = 1;
	}
}
