/*
 * Builds and edits a character's inventory as InventoryItem objects cloned from a prototype. The
 * items are filled from network Inventory records or from XML ITEM elements, and each is classed
 * as inventory, equip or bag by its equip status and the first digit of its item id. Most change
 * operations (add, remove, upgrade, equip, sphere equip, storage moves) build network Inventory
 * records for the touched slots with new amounts, equip status or sphere lists. Each batch goes to
 * the CharacterManager edit method in one call. Checks come as can... methods returning a status
 * string or bool, and each matching action assumes its check passed. Start must run first, because
 * every lookup goes through managers found under the parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class InventoryManager : MonoBehaviour {
	/// <summary>
	/// Template cloned with GameObject.Instantiate for every new InventoryItem, so every create
	/// method needs it assigned.
	/// </summary>
	public InventoryItem _prototype;
	/// <summary>
	/// Read by CheckEmptySlot and GetEmptySlotAmount and appended to by createAndAddToListWithXml.
	/// The string overload of removeItem replaces it with whatever list it is given.
	/// </summary>
	public List<InventoryItem> _list;
	/// <summary>
	/// Public, but Start overwrites it with the ItemManager found under the parent, so a value set
	/// in the inspector does not survive Start.
	/// </summary>
	public ItemManager _itemManager;

	private UserDataManager userManager;
	private CharacterManager characterManager;
	private ConditionManager conditionManager;

	private Transform character_equip_obj;
	private Transform character_bag_obj;

	/// <summary>
	/// Upper bound on the EXTENSION_SLOT_n attributes read per XML item, so indexes 0 through 6.
	/// </summary>
	private int MAX_EXTENSIONSLOT = 7;

	/// <summary>
	/// Each manager is found with GetComponentInChildren on the parent, which searches the parent
	/// object and its descendants and returns the first match. One that is not found stays null,
	/// and later calls through it throw.
	/// </summary>
	void Start (){
		_itemManager = transform.parent.GetComponentInChildren <ItemManager>();
		characterManager = transform.parent.GetComponentInChildren<CharacterManager>();
		conditionManager = transform.parent.GetComponentInChildren<ConditionManager>();
		userManager = transform.parent.GetComponentInChildren<UserDataManager>();
	}

	/// <summary>
	/// Keeps only the records whose CheckInventoryType equals _invType and creates one new item per
	/// match. The new items are not parented or added to _list. An element that is not a network
	/// Inventory throws InvalidCastException at the cast.
	/// </summary>
	public List<InventoryItem> createListWithInventoryListData(ArrayList _inventoryList,InventoryType _invType) {
		List<InventoryItem> retList = new List<InventoryItem>();
		for(int i = 0; i < _inventoryList.Count; i++ ) {
			com.pelroFen.chaosSphere.common.networkObject.Inventory tempInv = ((com.pelroFen.chaosSphere.common.networkObject.Inventory)_inventoryList[i]);
			if(_invType == CheckInventoryType(tempInv)) {
				InventoryItem tempInvItem = createWithInventoryData( tempInv );
				retList.Add( tempInvItem );
			}
		}
		return retList;
	}

	public InventoryItem createWithInventoryData(com.pelroFen.chaosSphere.common.networkObject.Inventory _inventoryItem) {
		// The clone is filled in place. For an item id of 0 it keeps the prototype's field values.
		InventoryItem invItem = GameObject.Instantiate( _prototype ) as InventoryItem;
		invItem = editInventoryWithInventoryData(invItem, _inventoryItem);
		return invItem;
	}

	public InventoryItem editInventoryWithInventoryData(InventoryItem currentInvItem, com.pelroFen.chaosSphere.common.networkObject.Inventory refInvItem) {
		InventoryItem invItem = currentInvItem;
		// An item id of 0 marks an empty record. The item is returned untouched, including its
		// name.
		if(refInvItem.getItemId() == 0) {
			return invItem;
		}
		invItem._item_id = refInvItem.getItemId().ToString();
		invItem._slot_id = refInvItem.getInventoryId().ToString();
		// The upgrade id is the last two characters of the id text, e.g. 123405 gives "05", so the
		// id needs at least two characters for Substring to succeed.
		invItem._upgrade_id = invItem._item_id.Substring( invItem._item_id.Length - 2 );
		invItem._expiry_date = refInvItem.getExpiryDate();
		invItem._amount = refInvItem.getAmount().ToString();
		invItem._equipStatus = refInvItem.isEquipStatus();
		// The extension list is rebuilt from scratch, so any earlier entries on the item are
		// dropped.
		invItem._extension_SlotList = new List<string> ( );
		ArrayList tempEquipSpList = refInvItem.getEquippedSphereList();
		for(int j = 0; j < tempEquipSpList.Count; j++) {
			// Sphere references may arrive as strings or as boxed longs, and both are stored as
			// text. Any other boxed type, such as int, fails the unboxing cast to long.
			if( tempEquipSpList[j].GetType() == typeof(string) ) {
				string tempId = (string)tempEquipSpList[j];
				invItem._extension_SlotList.Add(tempId);
			}else {
				long tempId = (long)tempEquipSpList[j];
				invItem._extension_SlotList.Add(tempId.ToString());
			}
		}
		invItem.transform.name = "InventoryItem-"+invItem._item_id;
		return invItem;
	}

	/// <summary>
	/// Parses slot, item and amount back from text, so an empty or non-numeric field throws
	/// FormatException. The sphere list goes into a new ArrayList of strings, so sphere references
	/// leave as strings, not longs.
	/// </summary>
	private com.pelroFen.chaosSphere.common.networkObject.Inventory createInventoryDataWithInventoryItem(InventoryItem invItem) {
		com.pelroFen.chaosSphere.common.networkObject.Inventory inventory = new com.pelroFen.chaosSphere.common.networkObject.Inventory(
			long.Parse(invItem._slot_id),
			int.Parse(invItem._item_id),
			invItem._expiry_date,
			int.Parse(invItem._amount),
			invItem._equipStatus,
			new ArrayList(invItem._extension_SlotList)			
			);
		return inventory;
	}

	/// <summary>
	/// Template record for an item: slot 0, empty expiry, amount 0, unequipped and with no spheres.
	/// Callers set the slot and amount afterwards, and any other field they leave stays at these
	/// values.
	/// </summary>
	private com.pelroFen.chaosSphere.common.networkObject.Inventory createInventoryDataWithItem(Item item) {
		com.pelroFen.chaosSphere.common.networkObject.Inventory inventory = new com.pelroFen.chaosSphere.common.networkObject.Inventory(
			0,
			int.Parse(item._id),
			string.Empty,
			0,
			false,
			new ArrayList()
		);
		return inventory;
	}

	private com.pelroFen.chaosSphere.common.networkObject.Storage createStorageDataWithInventoryItem(InventoryItem invItem) {
		// Empty extension entries are dropped so that only real sphere references go into storage.
		List<string> extSlot = new List<string> ();
		for (int i = 0; i < invItem._extension_SlotList.Count; i++) {
			if( invItem._extension_SlotList[i] != string.Empty ) {
				extSlot.Add(invItem._extension_SlotList[i]);
			}
		}

		Debug.Log (userManager.FindEmptySlotId ());

		// The storage slot comes from UserDataManager.FindEmptySlotId, not from this class's
		// FindEmptySlotId, which only looks at character lists.
		com.pelroFen.chaosSphere.common.networkObject.Storage storage = new com.pelroFen.chaosSphere.common.networkObject.Storage(
			userManager.FindEmptySlotId(),
			int.Parse(invItem._item_id),
			invItem._expiry_date,
			int.Parse(invItem._amount),
			new ArrayList(extSlot)
			);
		
		return storage;
	}

	/// <summary>
	/// Keeps only unequipped ITEM entries, parents them under this transform and appends them to
	/// _list. Existing entries are not compared, so calling twice with the same XML adds the items
	/// twice.
	/// </summary>
	public void createAndAddToListWithXml(string _xml) {
		List<InventoryItem> _newList = createListWithXml(_xml, InventoryType.inventory);
		for(int i = 0; i < _newList.Count; i++) {
			_newList[i].transform.parent = this.transform;
			_list.Add(_newList[i]);
		}
	}

	/// <summary>
	/// One item per id string. Its slot id is its list index ("0", "1", ...) and its upgrade id is
	/// "0", while amount, expiry and extension list keep the prototype's values.
	/// </summary>
	public List<InventoryItem> createListWithString(List<string> _textData) {
		List<InventoryItem> _newList = new List<InventoryItem>();
		for(int i = 0; i < _textData.Count; i++) {
			InventoryItem _item = GameObject.Instantiate( _prototype ) as InventoryItem;
			_item._item_id = _textData[i];
			_item._slot_id = i + "";
			_item._upgrade_id = "0";
			_item.transform.name = "InventoryItem-"+_item._item_id;
			_newList.Add(_item);
		}
		return _newList;
	}

	public List<InventoryItem> createListWithXml(string _xml, InventoryType _type) {
		List<InventoryItem> _newList = new List<InventoryItem>();
		XmlDocument document = new XmlDocument();
		document.LoadXml(_xml);
		XmlNodeList nodeList = document.GetElementsByTagName( "ITEM" );
		// Walks from the first ITEM element through its following siblings, not through nodeList
		// itself, so the ITEM elements must be consecutive children of one parent. If there is no
		// ITEM, nodeList[0] is null and an empty list is returned.
		for (
			XmlNode node = nodeList[0]; 
			node != null; 
			node = node.NextSibling)
		{
			InventoryItem _item = createWithXml( node.OuterXml, _type );
			if(_item != null) {
				_newList.Add(_item);
			}
		}
		return _newList;
	}

	private InventoryItem createWithXml(string _xml, InventoryType _type) {
		// Each node is reparsed as its own document, and its attributes are read with a default
		// for each missing one.
		XmlDocument document = new XmlDocument();
		document.LoadXml(_xml);
		XmlElement element = (XmlElement)document.DocumentElement;

		// EXPIRY and the other fields are only read after the type filter passes. EQUIP_STATUS
		// must parse with bool.Parse, so any text other than true or false throws. The ID
		// Substring inside the filter is only reached when the item is equipped.
		if(CheckInvItemWithInvType( bool.Parse(GameDataUtility.getAttributeFromXmlElement(element, "EQUIP_STATUS","false")), GameDataUtility.getAttributeFromXmlElement(element, "ID", string.Empty), _type )) {
			InventoryItem _item = GameObject.Instantiate( _prototype ) as InventoryItem;
			_item._item_id = GameDataUtility.getAttributeFromXmlElement(element, "ID", string.Empty);
			_item._slot_id = GameDataUtility.getAttributeFromXmlElement(element, "SLOT_ID", string.Empty);
			_item._upgrade_id = GameDataUtility.getAttributeFromXmlElement(element, "UPGRADE_ID", "0");
			_item._expiry_date = GameDataUtility.getAttributeFromXmlElement(element, "EXPIRY_DATE", string.Empty);
			_item._equipStatus = bool.Parse(GameDataUtility.getAttributeFromXmlElement(element, "EQUIP_STATUS","false"));
			_item._extension_SlotList = new List<string>();
			// Slots are read from EXTENSION_SLOT_0 upward. The first missing one is still added as
			// an empty string before the loop stops, so slots 0 and 1 set gives [a, b, ""]. Only
			// when all seven exist is there no trailing empty entry.
			for(int i = 0; i < MAX_EXTENSIONSLOT; i++) {
				string extensionslot = GameDataUtility.getAttributeFromXmlElement(element, "EXTENSION_SLOT_"+i, string.Empty);
				_item._extension_SlotList.Add(extensionslot);
				if(extensionslot == string.Empty) {
					break;
				}
			}
			_item._amount = GameDataUtility.getAttributeFromXmlElement(element, "AMOUNT", "0");
			_item.transform.name = "InventoryItem-"+_item._item_id;
			return _item;
		}

		return null;
	}

	/// <summary>
	/// Matches stacks on item id, and also on upgrade id unless _upgradeID is empty. It takes the
	/// amount from matching stacks in list order, editing them in place. Example: stacks of 3 and 5
	/// with 6 requested. The first stack is cleared and 3 remain to take, then the second drops to
	/// "2" and the method returns true.
	/// </summary>
	public bool removeItem(string _itemId, string _amount, string _upgradeID, List<InventoryItem> editList) {
		_list = editList;
		bool _return = false;
		int _val = int.Parse(_amount);
		foreach ( InventoryItem _itm in _list ) {
			if(_itemId == _itm._item_id)
			{ 
				if(_upgradeID == _itm._upgrade_id || _upgradeID == string.Empty)
				{
					int _curVal = int.Parse(_itm._amount);
					if(_val <= _curVal) {
						// True is set only when one stack covers the whole remainder. If the
						// matching stacks hold too little, every visited stack is still cleared
						// and the method returns false.
						_return = true;
						_curVal -= _val;
						if(_curVal == 0 ) {
							_itm._item_id = string.Empty;
							_itm._amount = "0";
							_itm.name = "InventoryItem-"+_itm._item_id;
							break;
						}else {
							_itm._amount = _curVal.ToString();
							break;
						}
					}else {
						_val -= _curVal;
						_itm._item_id = string.Empty;
						_itm._amount = "0";
						_itm.name = "InventoryItem-"+_itm._item_id;
						
					}
				}
			}
		}
		return _return;
	}

	/// <summary>
	/// Source and target records go to the character in one batch.
	/// </summary>
	public void upgradeItem(string currentItemSlotId, string targetItemId, int targetAmount) {
		// The source slot is searched in the inventory, then the equipment, then the bag list, and
		// must exist, because its fields are read just below.
		InventoryItem tempInvItem = FindItemInAllInventoryListWithSlotId (currentItemSlotId);
		
		Item targetItem = Get_Item (targetItemId);
		com.pelroFen.chaosSphere.common.networkObject.Inventory targetInventory = createInventoryDataWithItem (targetItem);
		
		// The new stack of the target item gets the first free slot. It copies the source's
		// expiry, equip status and sphere list and holds targetAmount units.
		targetInventory.setInventoryId (long.Parse (FindEmptySlotId (new List<long> ())));
		targetInventory.setExpiryDate (tempInvItem._expiry_date);
		targetInventory.setAmount (targetAmount);
		targetInventory.setEquipStatus (tempInvItem._equipStatus);
		targetInventory.setEquippedSphereList (new ArrayList (tempInvItem._extension_SlotList));
		
		com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem (tempInvItem);
		// Exactly one unit of the source is consumed, whatever targetAmount is.
		tempInventory.setAmount (tempInventory.getAmount () - 1);
		
		ArrayList editInventoryList = new ArrayList ();
		editInventoryList.Add (tempInventory);
		editInventoryList.Add (targetInventory);
		
		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);

	}

	/// <summary>
	/// itemList and amountList are paired by index. For each id, the amounts of all stacks with
	/// that id in the inventory list are summed, and the method returns false at the first id whose
	/// total is below its requested amount.
	/// </summary>
	public bool canRemoveItem(List<string> itemList, List<int> amountList) {
		bool _return = true;
		for (int i = 0; i < itemList.Count; i++) {
			List<InventoryItem> _checkList = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.FindAll (delegate(InventoryItem x) {
				return x._item_id.Equals(itemList[i]);
			});
			Debug.Log (_checkList);
			if (_checkList == null) {
				_return = false;
				break;
			} else {
				if( SumAmountOfItemList(_checkList) < amountList[i] ) {
					_return = false;
					break;
				}
			}
		}
		return _return;
	}
	
	/// <summary>
	/// Builds one batch covering every requested id and sends it in a single edit call, with no
	/// check of its own, so canRemoveItem should pass first.
	/// </summary>
	public void removeItem(List<string> itemList, List<int> amountList) {
		ArrayList editInventoryList = new ArrayList ();
		for (int i = 0; i < itemList.Count; i++) {
			List<InventoryItem> _checkList = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.FindAll (delegate(InventoryItem x) {
				return x._item_id.Equals(itemList[i]);
			});
			// Stacks are visited in sorted order. Each touched stack is sent with the remainder
			// taken off, never below zero, and the loop stops once the remainder reaches zero or below.
			SortInventoryItemList(_checkList);
			int _targetAmount = amountList[i];
			for(int j = 0 ; j <  _checkList.Count; j++) {
				com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem(_checkList[j]);
				int _tempAmount = tempInventory.getAmount();
				tempInventory.setAmount(Mathf.Max(0, _tempAmount - _targetAmount));
				// Example: stacks of 2 and 5 with 4 to remove. The first is sent as 0 and 2
				// remain, then the second is sent as 3, the remainder becomes -3, and the loop
				// stops.
				_targetAmount -= _tempAmount;
				editInventoryList.Add(tempInventory);
				if(_targetAmount <= 0) {
					break;
				}
			}
		}
		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);
	}

	/// <summary>
	/// Only checks that the inventory list is below its maximum size, not how many new stacks
	/// addItem will open.
	/// </summary>
	public bool canAddItem() {
		return CheckAvailableInvSlot();
	}

	/// <summary>
	/// First tops up existing stacks of each id up to the item's _max_slot, then opens new stacks
	/// in free slots. Example with a max of 10, an existing stack of 7 and 15 to add: the stack is
	/// filled to 10 and 12 remain, then new stacks of 10 and 2 are created.
	/// </summary>
	public void addItem(List<string> itemList, List<int> amountList) {
		ArrayList editInventoryList = new ArrayList ();
		// Slots chosen during this call are not in the character's lists until the edit is
		// applied. They are collected here so later FindEmptySlotId calls skip them.
		List<long> tempEmptySlot = new List<long> ();
		for (int i = 0; i < itemList.Count; i++) {
			List<InventoryItem> _checkList = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.FindAll (delegate(InventoryItem x) {
				return x._item_id.Equals(itemList[i]);
			});

			Item item = Get_Item(itemList[i]);
			int maxSlot = int.Parse(item._max_slot);
			int _targetAmount = amountList[i];

			if(_checkList != null ) { //duplication
				for(int j = 0; j < _checkList.Count; j++ ) {
					if( int.Parse(_checkList[j]._amount ) < maxSlot) {
						if( int.Parse(_checkList[j]._amount ) + _targetAmount > maxSlot) {
							_targetAmount -=  ( maxSlot - int.Parse(_checkList[j]._amount) );

							// The record is built from the item template, so for an existing slot
							// it carries an empty expiry, false equip status and no spheres, not
							// the stack's own values.
							com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithItem(item);
							tempInventory.setAmount(maxSlot);
							tempInventory.setInventoryId(long.Parse(_checkList[j]._slot_id));
							editInventoryList.Add(tempInventory);
						}else {
							com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithItem(item);
							tempInventory.setAmount(int.Parse(_checkList[j]._amount) + _targetAmount);
							tempInventory.setInventoryId(long.Parse(_checkList[j]._slot_id));
							editInventoryList.Add(tempInventory);
							// A stack with room for the whole remainder ends the top-up for this
							// id, so no new stack is opened for it.
							_targetAmount = 0;
							break;
						}
					}
				}
			}

			while(_targetAmount > 0) { // Empty 
				com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithItem(item);
				tempInventory.setInventoryId( long.Parse(FindEmptySlotId(tempEmptySlot)));
				tempEmptySlot.Add(tempInventory.getInventoryId());
				if(_targetAmount > maxSlot) {
					tempInventory.setAmount(maxSlot);
				}else {
					tempInventory.setAmount(_targetAmount);
				}
				// The full stack size is subtracted even when the last stack is partial, so the
				// remainder ends at zero or below and the loop stops.
				_targetAmount -= maxSlot;
				editInventoryList.Add(tempInventory);
			}
		}
		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);
	}

	public bool canRemoveItemWithSpecificSlot(string _slotId, string _itemId, string _amount) {
		// True only when the inventory list has a stack at that slot with that item id holding at
		// least _amount.
		return characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
			return ( x._slot_id.Equals(_slotId) && x._item_id.Equals(_itemId) && int.Parse(x._amount) >= int.Parse(_amount) );
		}) != null;
	}

	/// <summary>
	/// Subtracts _amount from the stack at _slotId without checking, so
	/// canRemoveItemWithSpecificSlot should pass first.
	/// </summary>
	public void removeItemWithSpecificSlot(string _slotId, string _amount) {
		ArrayList editInventoryList = new ArrayList ();

		InventoryItem _checkItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find ( delegate(InventoryItem x) {
			return  x._slot_id.Equals(_slotId) ;
		});
		com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem (_checkItem);
		tempInventory.setAmount(tempInventory.getAmount() - int.Parse(_amount));
		editInventoryList.Add(tempInventory);

		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);
	}

	/// <summary>
	/// Returns "success", the condition-group result for the item, or "inventoryFull". An empty id
	/// means nothing is being equipped, so only room for the item coming back into the inventory is
	/// checked.
	/// </summary>
	public string canEquipItem(string newItemID) {
		string retString = "success";
		if (newItemID != string.Empty) {
			Item newItem = Get_Item (newItemID);
			retString = conditionManager.CheckAllConditionGroup (newItem._conditionList);
		} else {
			if( !CheckAvailableInvSlot() ) {
				retString = "inventoryFull";
			}
		}
		return retString;
	}

	/// <summary>
	/// Same as canEquipItem, except that a non-empty id first needs free bag room, and
	/// "inventoryFull" is returned without checking conditions when the bag is full.
	/// </summary>
	public string canEquipBagItem(string newItemID) {
		string retString = "success";
		if (newItemID != string.Empty) {
			if( CheckAvailableBagSlot() ) {
				Item newItem = Get_Item (newItemID);
				retString = conditionManager.CheckAllConditionGroup (newItem._conditionList);
			}else {
				retString = "inventoryFull";
			}
		}else {
			if( !CheckAvailableInvSlot() ) {
				retString = "inventoryFull";
			}
		}
		return retString;
	}

	/// <summary>
	/// Either slot id may be empty to skip that half. The item to equip is looked up in the
	/// inventory list, and the item to unequip is looked up in equipList.
	/// </summary>
	public void equipItem(string equipItemSlotId, string unEquipItemSlotId, List<InventoryItem> equipList) {
		ArrayList editInventoryList = new ArrayList ();
		
		if (equipItemSlotId != string.Empty) {
			InventoryItem equipItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(delegate(InventoryItem x) {
				return x._slot_id.Equals(equipItemSlotId);
			});
			com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem(equipItem);
			tempInventory.setEquipStatus(true);
			editInventoryList.Add(tempInventory);
		}
		
		if (unEquipItemSlotId != string.Empty) {
			InventoryItem unEquipItem = equipList.Find(delegate(InventoryItem x) {
				return x._slot_id.Equals(unEquipItemSlotId);
			});
			// Entries "" and "0" mark empty sockets. Every other entry is treated as a slot id in
			// equipList, and that sphere is unequipped along with its host.
			for(int j = 0 ; j < unEquipItem._extension_SlotList.Count; j++) {
				if( unEquipItem._extension_SlotList[j] != string.Empty && unEquipItem._extension_SlotList[j] != "0" ) {
					InventoryItem tempEquipItem = equipList.Find( delegate(InventoryItem x) {
						return x._slot_id.Equals(unEquipItem._extension_SlotList[j]);
					});
					com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem(tempEquipItem);
					tempInventory.setEquipStatus(false);
					editInventoryList.Add(tempInventory);
				}
			}
			// Only equip status changes, so the unequipped item keeps its sphere list.
			com.pelroFen.chaosSphere.common.networkObject.Inventory uneqInventory = createInventoryDataWithInventoryItem(unEquipItem);
			uneqInventory.setEquipStatus(false);
			editInventoryList.Add(uneqInventory);
		}
		
		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);
		
	}
	
	/// <summary>
	/// With a sphere slot, the equipment at currentEquipmentSlotId must exist ("noItem") and have a
	/// free socket among its _sphere_flag sockets ("slotFull"). Only then are the sphere's
	/// conditions checked against the equipment's item id. With no sphere slot, only inventory room
	/// is checked.
	/// </summary>
	public string canEquipSphere(string currentEquipmentSlotId, string currentSphereSlotId) {
		string retString = "success";
		if (currentSphereSlotId != string.Empty) {
			InventoryItem currentEquipItem = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals(currentEquipmentSlotId);
			});
			if( currentEquipItem == null ) {
				retString = "noItem";
			}else {
				Item targetEquipItem = Get_Item (currentEquipItem._item_id);

				// CheckEmptySphereSlot returns the socket count when every socket is used, hence
				// the equality test. It may also append an empty entry to the equipment's live
				// list.
				if( int.Parse(targetEquipItem._sphere_flag) == CheckEmptySphereSlot(currentEquipItem._extension_SlotList, int.Parse(targetEquipItem._sphere_flag) ) ) {
					retString = "slotFull";
				}else {
					InventoryItem _currentSphereItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(delegate(InventoryItem x) {
						return x._slot_id.Equals(currentSphereSlotId);
					});
					
					Item _currentSphere = Get_Item(_currentSphereItem._item_id);
					
					retString =  conditionManager.CheckAllConditionGroupWithEquipment(_currentSphere._conditionList, currentEquipItem._item_id);
				}
			}
		}else { 
			if( !CheckAvailableInvSlot() ) {
				retString = "inventoryFull";
			}
		}
		return retString;
	}
	
	/// <summary>
	/// The equip half fits a sphere into the first free socket. The unequip half frees one socket.
	/// Both halves add records to one batch.
	/// </summary>
	public void equipSphere(string currentEquipmentSlotId, string equipSphereSlotId, string unequipSphereSlotId) {
		ArrayList editInventoryList = new ArrayList ();
		
		if (equipSphereSlotId != string.Empty) {
			InventoryItem _currentEquipItem = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find(delegate(InventoryItem x) {
				return x._slot_id.Equals(currentEquipmentSlotId);
			});
			
			Item targetEquipItem = Get_Item (_currentEquipItem._item_id);
			
			InventoryItem _currentSphere = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals(equipSphereSlotId);
			});
			
			com.pelroFen.chaosSphere.common.networkObject.Inventory currentSphere = createInventoryDataWithInventoryItem (_currentSphere);
			com.pelroFen.chaosSphere.common.networkObject.Inventory currentEquipItem = createInventoryDataWithInventoryItem (_currentEquipItem);
			
			// A single sphere is moved into the socket as is. From a larger stack, one unit is
			// split off into a new slot so that the socket refers to a record holding exactly one.
			if (currentSphere.getAmount () == 1) {
				currentSphere.setEquipStatus (true);
				
				int emptySphereSlotIndex = CheckEmptySphereSlot (_currentEquipItem._extension_SlotList, int.Parse (targetEquipItem._sphere_flag));
				
				ArrayList equipSphereList = currentEquipItem.getEquippedSphereList ();
				// The socket receives the sphere's inventory id as a boxed long, while other
				// entries are strings. editInventoryWithInventoryData accepts both forms.
				equipSphereList [emptySphereSlotIndex] = currentSphere.getInventoryId ();
				currentEquipItem.setEquippedSphereList (equipSphereList);
				
				editInventoryList.Add (currentSphere);
				editInventoryList.Add (currentEquipItem);
				
			} else if (currentSphere.getAmount () > 1) {
				currentSphere.setAmount (currentSphere.getAmount () - 1);
				
				com.pelroFen.chaosSphere.common.networkObject.Inventory cloneSphere = createInventoryDataWithInventoryItem (_currentSphere);
				// The split-off unit gets the first free character slot, copying the stack's other
				// fields before its amount and equip status are overridden.
				cloneSphere.setInventoryId (long.Parse (FindEmptySlotId (new List<long> ())));
				cloneSphere.setAmount (1);
				cloneSphere.setEquipStatus (true);

				int emptySphereSlotIndex = CheckEmptySphereSlot (_currentEquipItem._extension_SlotList, int.Parse (targetEquipItem._sphere_flag));
				ArrayList equipSphereList = currentEquipItem.getEquippedSphereList ();

				equipSphereList [emptySphereSlotIndex] = cloneSphere.getInventoryId (); 
				currentEquipItem.setEquippedSphereList(equipSphereList);

				editInventoryList.Add (cloneSphere);
				editInventoryList.Add (currentSphere);
				editInventoryList.Add (currentEquipItem);				
			}
		}
		
		if (unequipSphereSlotId != string.Empty) {
			// The equipment and the sphere are each looked up in the equipment list first, then in
			// the inventory list.
			InventoryItem _currentEquipItem = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals (currentEquipmentSlotId);
			});
			
			if (_currentEquipItem == null) {
				_currentEquipItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
					return x._slot_id.Equals (currentEquipmentSlotId);
				});
			}
			
			InventoryItem unEquipSphere = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals (unequipSphereSlotId);
			});
			
			if (unEquipSphere == null) {
				unEquipSphere = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
					return x._slot_id.Equals (unequipSphereSlotId);
				});
			}
			// The socket holding the sphere's slot id is cleared on the live InventoryItem. This
			// half adds no record for the equipment itself.
			_currentEquipItem._extension_SlotList [_currentEquipItem._extension_SlotList.IndexOf (unEquipSphere._slot_id)] = string.Empty;
			com.pelroFen.chaosSphere.common.networkObject.Inventory tempInventory = createInventoryDataWithInventoryItem (unEquipSphere);
			
			InventoryItem duplicateSphereInInventory = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
				return x._item_id.Equals (unEquipSphere._item_id) && x._slot_id != unequipSphereSlotId;
			});
			
			// With no other inventory stack of the same item id, the sphere stays its own stack
			// and is only unequipped. Otherwise it merges: its record goes to 0 and the other
			// stack gains one.
			if (duplicateSphereInInventory == null) {
				
				tempInventory.setEquipStatus (false);
				editInventoryList.Add (tempInventory);
				
			} else {
				
				com.pelroFen.chaosSphere.common.networkObject.Inventory duplicateInventory = createInventoryDataWithInventoryItem (duplicateSphereInInventory);
				duplicateInventory.setAmount (duplicateInventory.getAmount () + 1);
				tempInventory.setAmount (0);
				tempInventory.setEquipStatus (false);
				editInventoryList.Add (tempInventory);
				editInventoryList.Add (duplicateInventory);
				
			}
		}
		
		characterManager.editPlayerCharacterInventoryWithChangedInventoryList (editInventoryList);
	}

	/// <summary>
	/// Storage room is checked before ownership, so a full storage reports "storageFull" even when
	/// the item is missing.
	/// </summary>
	public string CanMoveItemFromInventoryToStorage(InventoryItem selectedItem) {
		string retString = "success";
		if( !userManager.CheckAvailableStorageSlot() ) {
			retString = "storageFull";
		}else if( !canRemoveItemWithSpecificSlot( selectedItem._slot_id, selectedItem._item_id, selectedItem._amount) ) {
			retString = "noItem";
		}
		return retString;
	}

	public void MoveItemFromInventoryToStorage(InventoryItem selectedItem) {
		// The storage record is built before the removal, from the item's current fields. The
		// whole amount leaves the inventory slot, and the character and user storage are edited in
		// two separate calls.
		com.pelroFen.chaosSphere.common.networkObject.Storage currentStorageItem = createStorageDataWithInventoryItem (selectedItem);
		removeItemWithSpecificSlot (selectedItem._slot_id, selectedItem._amount);
		userManager.editUserStorageWithChangedStorageList( new List<com.pelroFen.chaosSphere.common.networkObject.Storage>{currentStorageItem});
	}

	public string CanMoveItemFromStorageToInventory() {
		string retString = "success";
		if (!canAddItem ()) {
			retString = "inventoryFull";
		}
		return retString;
	}

	/// <summary>
	/// Moves a storage entry and each sphere fitted into it back to the inventory. Each nonzero
	/// sphere id is fetched from the user's storage and added as one unit, with its storage record
	/// set to 0. All additions go through one addItem batch, then all storage edits are sent
	/// together.
	/// </summary>
	public void MoveItemFromStorageToInventory(com.pelroFen.chaosSphere.common.networkObject.Storage selcetedItem) {
		List<string> addItemList = new List<string>();
		List<int> addAmountList = new List<int> ();
		List<com.pelroFen.chaosSphere.common.networkObject.Storage> editStroageList = new List<com.pelroFen.chaosSphere.common.networkObject.Storage> ();

		if (selcetedItem.getEquippedSphereList ().Count > 0) {
			// ToArray(typeof(long)) needs every entry to be a boxed long, and any other type
			// throws InvalidCastException.
			long[] extSphereItemIdList = (long[])selcetedItem.getEquippedSphereList ().ToArray (typeof(long));
			for (int i = 0; i < extSphereItemIdList.Length; i++) {
				if( extSphereItemIdList[i] != 0 ) {
					com.pelroFen.chaosSphere.common.networkObject.Storage tempSphereItem = userManager.Get_EquipsphereStorageItemofCurrentUser(extSphereItemIdList[i].ToString());
					addItemList.Add( tempSphereItem.getItemId().ToString() );
					addAmountList.Add( 1 );
					tempSphereItem.setAmount(0);
					editStroageList.Add(tempSphereItem);
				}
			}
			// The spheres come back through addItem as separate, unequipped stacks, so the entry's
			// own sphere list is emptied.
			selcetedItem.setEquippedSphereList (new ArrayList ());
		}
		addItemList.Add (selcetedItem.getItemId().ToString ());
		addAmountList.Add (selcetedItem.getAmount ());
		selcetedItem.setAmount (0);
		editStroageList.Add (selcetedItem);

		addItem (addItemList, addAmountList);
		userManager.editUserStorageWithChangedStorageList( editStroageList );
	}

	/// <summary>
	/// Tries slot ids 1, 2, 3, ... and returns the first one used as _slot_id in none of the
	/// inventory, equipment or bag lists and absent from useIndexList. Example: with 1, 2 and 4
	/// taken it returns "3". The loop always ends because the lists are finite.
	/// </summary>
	private string FindEmptySlotId(List<long> useIndexList) {
		int count = 1;
		int findSlotId = -1;
		while (findSlotId == -1) {
			if (characterManager.GetCurrentPlayerCharacter ()._inventoryItemList.FindIndex (delegate(InventoryItem x) {
				return x._slot_id.Equals(count.ToString());
			}) == -1 
			    && characterManager.GetCurrentPlayerCharacter ()._equipmentItemList.FindIndex (delegate(InventoryItem x) {
				return x._slot_id.Equals(count.ToString());
			}) == -1 
			    && characterManager.GetCurrentPlayerCharacter ()._bagItemList.FindIndex (delegate(InventoryItem x) {
				return x._slot_id.Equals(count.ToString());
			}) == -1
			    && !useIndexList.Contains(count) ) {
				findSlotId = count;
			} else {
				count++;
			}
		}
		return findSlotId.ToString();
	}

	/// <summary>
	/// Returns 1 when the item's id begins with one of the four listed two-letter prefixes,
	/// otherwise 0. An id shorter than two characters throws.
	/// </summary>
	private int CheckItemType(string ItemID) {
		int typeNum;
		Item item = Get_Item(ItemID);
		string _typecheck = item._id.Substring (0, 2);
		if (_typecheck == "WE" || _typecheck == "AR" || _typecheck == "AC" || _typecheck == "CT") {
			typeNum = 1;
		}
		else {
			 typeNum = 0;
		}
		return typeNum;
	}

	private Item Get_Item(string itemID) {
		return _itemManager.Find_Item (itemID);
	}

	/// <summary>
	/// Returns the index of the first "" or "0" entry among the first maxSphereSlot sockets. If the
	/// list ends sooner, it appends one "" to the caller's list and returns that index, and it
	/// returns maxSphereSlot when all sockets are used. Example with a maximum of 3: ["12","0"]
	/// gives 1, and ["12","13"] grows to three entries and gives 2.
	/// </summary>
	private int CheckEmptySphereSlot(List<string> sphereSlotList, int maxSphereSlot) {
		int _return = maxSphereSlot;
		for(int i = 0; i < maxSphereSlot ; i++) {
			if(  i < sphereSlotList.Count ) {
				if( sphereSlotList[i] == string.Empty || sphereSlotList[i] == "0" ) {
					_return = i;
					break;
				}
			}else {
				sphereSlotList.Add(string.Empty);
				_return = i;
				break;
			}
		}
		return _return;
	}

	/// <summary>
	/// Returns the number after the first '_' in the slot id of the first entry with an empty item
	/// id, e.g. "A_3" gives 3. Without an empty entry it returns the list count, and a slot id with
	/// no '_' is parsed whole.
	/// </summary>
	private int CheckEmptyBagSlot(List<InventoryItem> _list) {
		string _str = _list.Count + "";
		for (int i = 0; i < _list.Count; i++) {
			if (_list[i]._item_id == string.Empty) {
				_str = _list[i]._slot_id.Substring( _list[i]._slot_id.IndexOf('_')+1 );
				break;
			}
		}
		return int.Parse(_str);
	}

	/// <summary>
	/// Same rule as CheckEmptyBagSlot, applied to _list.
	/// </summary>
	private int CheckEmptySlot() {
		string _str = _list.Count + "";
		for (int i = 0; i < _list.Count; i++) {
			if (_list[i]._item_id == string.Empty) {
				_str = _list[i]._slot_id.Substring( _list[i]._slot_id.IndexOf('_')+1 );
				break;
			}
		}
		return int.Parse(_str);
	}

	/// <summary>
	/// Counts entries of _list with an empty item id, so an empty list gives 0.
	/// </summary>
	private int GetEmptySlotAmount()
	{
		int amount = 0;
		for (int i = 0; i < _list.Count; i++) {
			if (_list[i]._item_id == string.Empty) {
				amount++;
			}
		}
		return amount;
	}

	/// <summary>
	/// Searches the inventory, then the equipment, then the bag list. The first match wins, and
	/// null is returned when none matches.
	/// </summary>
	private InventoryItem FindItemInAllInventoryListWithSlotId(string slotId) {

		InventoryItem tempInvItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find (delegate(InventoryItem x) {
			return x._slot_id.Equals( slotId );
		});
		if (tempInvItem == null) {
			tempInvItem = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals( slotId );
			});
		}
		if (tempInvItem == null) {
			tempInvItem = characterManager.GetCurrentPlayerCharacter()._bagItemList.Find (delegate(InventoryItem x) {
				return x._slot_id.Equals( slotId );
			});
		}
		return tempInvItem;
	}

	/// <summary>
	/// Sums the amounts of every entry with this id, resuming each FindIndex one past the last hit.
	/// Example: stacks of 4 and 6 give 10, and no match gives 0.
	/// </summary>
	public int FindAllItemAmount(string itemID, List<InventoryItem> checkList) {
		int count = 0;
		int firstIndex = checkList.FindIndex (delegate(InventoryItem x) {
			return x._item_id.Equals(itemID);
		});
		while ( firstIndex != -1 ) {
			count += int.Parse(checkList[firstIndex]._amount);
			firstIndex = checkList.FindIndex(firstIndex + 1, delegate(InventoryItem x) {
				return x._item_id.Equals(itemID);
			});
		}
		return count;
	}

	/// <summary>
	/// Same walk as FindAllItemAmount, but equipped stacks are not counted.
	/// </summary>
	public int FindAllItemAmountWithNotEquip(string itemID, List<InventoryItem> checkList) {
		int count = 0;
		int firstIndex = checkList.FindIndex (delegate(InventoryItem x) {
			return x._item_id.Equals(itemID);
		});
		while ( firstIndex != -1 ) {
			if( !checkList[firstIndex]._equipStatus ) {
				count += int.Parse(checkList[firstIndex]._amount);
			}
			firstIndex = checkList.FindIndex(firstIndex + 1, delegate(InventoryItem x) {
				return x._item_id.Equals(itemID);
			});
		}
		return count;
	}
	
	/// <summary>
	/// Also skips stacks whose _slot_id appears in slotIdList.
	/// </summary>
	public int FindAllItemAmountWithNotEquipAndNotInOtherSlot(string itemID, List<InventoryItem> checkList, List<string> slotIdList) {
		int count = 0;
		int firstIndex = checkList.FindIndex (delegate(InventoryItem x) {
			return x._item_id.Equals(itemID);
		});
		while ( firstIndex != -1 ) {
			if( !checkList[firstIndex]._equipStatus && !slotIdList.Contains(checkList[firstIndex]._slot_id) ) {
				count += int.Parse(checkList[firstIndex]._amount);
			}
			firstIndex = checkList.FindIndex(firstIndex + 1, delegate(InventoryItem x) {
				return x._item_id.Equals(itemID);
			});
		}
		return count;
	}
	
	/// <summary>
	/// Unequipped records are always inventory. Equipped ones are classed by
	/// CheckInventoryTypeWithOnlyType.
	/// </summary>
	public InventoryType CheckInventoryType(com.pelroFen.chaosSphere.common.networkObject.Inventory _currentInventoryItem) {
		InventoryType retVal = InventoryType.inventory;
		if (_currentInventoryItem.isEquipStatus ()) {
			retVal = CheckInventoryTypeWithOnlyType(_currentInventoryItem);
		}
		return retVal;
	}

	/// <summary>
	/// An id whose text starts with '6' is bag, and any other is equip, so this never returns
	/// inventory.
	/// </summary>
	public InventoryType CheckInventoryTypeWithOnlyType(com.pelroFen.chaosSphere.common.networkObject.Inventory _currentInventoryItem) {
		InventoryType retVal = InventoryType.inventory;
		if (_currentInventoryItem.getItemId ().ToString().Substring (0, 1) == "6") {
			retVal = InventoryType.bag;
		} else {
			retVal = InventoryType.equip;
		}
		return retVal;
	}

	/// <summary>
	/// Applies the same classing as CheckInventoryType to XML fields and returns true only when
	/// _type is the class the item falls in.
	/// </summary>
	private bool CheckInvItemWithInvType(bool _equipStatus, string _item_id, InventoryType _type) {
		bool retVal = false;
		if((_equipStatus == false && _type == InventoryType.inventory ) 
		   || (_equipStatus == true && _item_id.Substring(0,1) == "6" && _type == InventoryType.bag) 
		   || (_equipStatus == true && _item_id.Substring(0,1) != "6"  && _type == InventoryType.equip)) {
			retVal = true;
		}
		return retVal;
	}
	private bool CheckAvailableInvSlot() {
		// The maximum is parsed from text on each call, and there is room only while the list
		// count is strictly below it.
		return ( characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Count < int.Parse( characterManager.GetCurrentPlayerCharacter()._max_inventory_slot));
	}

	private bool CheckAvailableBagSlot() {
		return ( characterManager.GetCurrentPlayerCharacter()._bagItemList.Count < int.Parse( characterManager.GetCurrentPlayerCharacter()._max_bag_slot));
	}

	/// <summary>
	/// Total of all amounts, 0 for an empty list. An amount that is not numeric throws
	/// FormatException.
	/// </summary>
	private int SumAmountOfItemList(List<InventoryItem> itemList) {
		int _sum = 0;
		foreach (InventoryItem eachItem in itemList) {
			_sum +=  int.Parse( eachItem._amount);
		}
		return _sum;
	}

	private void SortInventoryItemList(List<InventoryItem> sortList) {
		sortList.Sort (delegate(InventoryItem x, InventoryItem y) {
			// Orders stacks by comparing their amount strings with string.CompareTo.
			return x._amount.CompareTo(y._amount);
		});
	}

	/// <summary>
	/// True when every socket is "" or "0", including when the list is empty.
	/// </summary>
	public bool CheckInventoryItemExtensionSlotIsEmpty(InventoryItem checkItem) {
		bool retVal = true;
		for (int j = 0; j < checkItem._extension_SlotList.Count; j++) {
			if (checkItem._extension_SlotList [j] != string.Empty && checkItem._extension_SlotList [j] != "0") {
				retVal = false;
				break;
			}
		}
		return retVal;
	}

	/// <summary>
	/// Collects every socket entry other than "" and "0" from inventory items, which is each slot
	/// id fitted into another item. Items with a null list are skipped.
	/// </summary>
	public List<string> Get_EquipItemInOtherItem() {
		List<string> equipItemInOtherItemList = new List<string>();
		for(int i=0; i<characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Count; i++)
		{
			InventoryItem  currentAllInvItem = characterManager.GetCurrentPlayerCharacter()._inventoryItemList[i];
			
			if (currentAllInvItem._extension_SlotList != null) {
				for (int j=0; j < currentAllInvItem._extension_SlotList.Count; j++) {
					if (currentAllInvItem._extension_SlotList [j] != string.Empty && currentAllInvItem._extension_SlotList [j] != "0") {
						equipItemInOtherItemList.Add (currentAllInvItem._extension_SlotList [j]);
					}
				}
			}
		}
		return equipItemInOtherItemList;
	}

	public List<string> Get_EquipItemInOtherStorageItem() {
		List<string> equipedItemList = new List<string>();
		for(int i=0; i<userManager.GetCurrentUserData()._storageList.Count; i++)
		{
			if(userManager.GetCurrentUserData()._storageList[i].getEquippedSphereList()!=null && userManager.GetCurrentUserData()._storageList[i].getEquippedSphereList().Count > 0)
			{
				// ToArray(typeof(long)) needs each entry to be a boxed long, and only nonzero ids
				// are collected, as text.
				long[] extSphereItemIdList = (long[])userManager.GetCurrentUserData()._storageList[i].getEquippedSphereList().ToArray(typeof(long));
				
				foreach(long extSphereItemId in extSphereItemIdList)
				{
					if(extSphereItemId!=0)
					{equipedItemList.Add (extSphereItemId.ToString());}
				}
			}
		}
		return equipedItemList;
	}

	public bool CheckSlotIdWithEquipItemInOtherItemList( List<string> slotIdList, string slotId ) {
		return slotIdList.Contains(slotId);
	}

	public string FindInvSlotWithItemIdInInventory(string itemId) {
		return FindInvSlotWithItemId (itemId, characterManager.GetCurrentPlayerCharacter()._inventoryItemList);
	}

	/// <summary>
	/// Returns the slot id of the first entry with this item id, or an empty string when none
	/// matches.
	/// </summary>
	public string FindInvSlotWithItemId(string itemId, List<InventoryItem> checkList) {
		string retVal = string.Empty;
		InventoryItem checkInvItem = checkList.Find (delegate(InventoryItem x) {
			return x._item_id == itemId;
		});
		if (checkInvItem != null) {
			retVal = checkInvItem._slot_id;
		}
		return retVal;
	}

	/// <summary>
	/// Used both to filter records while loading and to pick which character list an item belongs
	/// to.
	/// </summary>
	public enum InventoryType {
		inventory,
		equip,
		bag,
	}
}
