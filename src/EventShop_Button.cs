/*
 * Opens an event shop panel from a button click, creating it on first use under "UI_Root/Camera"
 * at an off-screen position. At creation the panel's controller is picked by the configured shop
 * type. After that, each call reuses the same panel and refreshes it where the type allows, then
 * moves it to the parent's origin.
 */
using UnityEngine;

public class EventShop_Button : MonoBehaviour {
	public enum EventShopType {
		tradingEventShop,
		specialDungeonShop,
		collabEventShop
	}

	public EventShopType eventShopType;
	
	public GameObject Object_to_create;
	
	private EventShop_Controller eventShop;
	private Special_Dungeon_TradeItem specialDungeonShop;
	private CollabEventShop_Controller collabEventShop;

	private GameObject Parent_Object;
	private GameObject eventShopObj;
	
	/// <summary>
	/// Must be set through SetEventShopId before the first MoveShop, since creation passes it to
	/// the shop controllers.
	/// </summary>
	private int eventShopid;

	void Start () {
	}
	
	private void GetAllComponent() {
	}
	
	private void OnClick()
	{
		MoveShop();
	}

	public void MoveShop() {
		// The panel is created only once; later clicks skip to the refresh steps below.
		if(eventShopObj == null) {
			Parent_Object = GameObject.Find("UI_Root/Camera");
			// Object 생성
			GameObject obj = (GameObject)Instantiate(Object_to_create,
			                                         new Vector3(-1000f, -1000f, -1000f),
			                                         new Quaternion(0f, 0f, 0f, 0f));
			
			obj.transform.parent = Parent_Object.transform;
			eventShopObj = obj;
			
			// 각 이벤트 뽑기 컨트롤러
			if(eventShopType == EventShopType.tradingEventShop) {
				eventShop = obj.GetComponent<EventShop_Controller>();
				eventShop.shopId = eventShopid;
			} else if(eventShopType == EventShopType.specialDungeonShop) {
				specialDungeonShop = obj.GetComponent<Special_Dungeon_TradeItem>();
				specialDungeonShop.SetShopId(eventShopid);
				
				// A false result means the dungeon shop has nothing to show, so the new panel is
				// destroyed.
				bool result = specialDungeonShop.SelectDungeonType();

				// 아이템이 없으면 날아감
				if(result == false) {
					Destroy(eventShopObj);
				}
			} else if(eventShopType == EventShopType.collabEventShop) {
				collabEventShop = obj.GetComponent<CollabEventShop_Controller>();
			}
		}
		
		// Each call asks the trading shop for a fresh item list and re-sends the id to the collab
		// shop. The special dungeon shop receives its id only at creation.
		if(eventShop != null) {
			eventShop.Get_ItemList();
		}

		if(collabEventShop != null) {
			collabEventShop.SetShopId(eventShopid);
		}

		// Moves the panel from its off-screen spawn point onto the parent's origin.
		eventShopObj.transform.localPosition = Vector3.zero;
	}
	
	public void SetEventShopId(int shopId) {
		this.eventShopid = shopId;
	}
}
