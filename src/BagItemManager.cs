/*
 * Builds bag items from XML by cloning a prototype, keeps them in a list as children of this
 * object, and lowers or removes stacks by item id. createAndAddToListWithXml parses through
 * createListWithXml, which calls createWithXml once per node, then parents each new item here and
 * appends it to _list. removeItem later edits the same list and destroys items whose amount
 * reaches zero.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class BagItemManager : MonoBehaviour {
	/// <summary>
	/// Number of EXTENSION_SLOT_n attributes read for each item, so indices 0 to 3.
	/// </summary>
	private int MAX_EXTENSIONSLOT = 4;
	
	public BagItem _prototype;
	
	public List<BagItem> _list;
	
	void Start () {	
	
	}
	
	public void createAndAddToListWithXml(string _xml){
		List<BagItem> l = createListWithXml(_xml);
		for(int i = 0; i < l.Count; ++i){
			l[i].transform.parent = transform;
			_list.Add(l[i]);
		}
	}
	
	public List<BagItem> createListWithXml(string _xml){
		List<BagItem> l = new List<BagItem>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(_xml);
		XmlNodeList list = doc.GetElementsByTagName("ITEM");
		// Walks from the first ITEM element through its following siblings rather than through the
		// matched list. With no ITEM element, list[0] is null and an empty list is returned.
		for(XmlNode node1 = list[0]; node1 != null; node1 = node1.NextSibling){
			BagItem item = createWithXml(node1.OuterXml);
			l.Add(item);
		}
		return l;
	}
	
	public BagItem createWithXml(string _xml){
		BagItem bagItem = Instantiate(_prototype) as BagItem;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(_xml);

		XmlElement root = doc.DocumentElement;
		
		// Missing attributes become empty strings, except AMOUNT, which falls back to "0".
		bagItem._item_id = GameDataUtility.getAttributeFromXmlElement(root, "ID", string.Empty);
		bagItem._slot_id = GameDataUtility.getAttributeFromXmlElement(root, "SLOT_ID", string.Empty);
		bagItem._upgrade_id = GameDataUtility.getAttributeFromXmlElement(root, "UPGRADE_ID", string.Empty);
		bagItem._expiry_date = GameDataUtility.getAttributeFromXmlElement(root, "EXPIRY_DATE", string.Empty);

		bagItem._extension_SlotList = new List<string>();
		for(int i = 0; i < MAX_EXTENSIONSLOT; ++i){
			bagItem._extension_SlotList.Add(
				GameDataUtility.getAttributeFromXmlElement(root, "EXTENSION_SLOT_" + i, string.Empty)
			);
		}
		bagItem._amount = GameDataUtility.getAttributeFromXmlElement(root, "AMOUNT", "0");
		bagItem.transform.name = "BagItem-" + bagItem._item_id;
		
		return bagItem;
	}

	/// <summary>
	/// Returns true only when the first item with a matching id holds at least _amount, both parsed
	/// with int.Parse. For example, "5" minus "3" leaves "2", while "5" minus "5" removes and
	/// destroys the item.
	/// </summary>
	public bool removeItem(string _itemId, string _amount){
		bool result = false;
		foreach(BagItem i in _list){
			if(_itemId == i._item_id){
				int currItemAmount = int.Parse(i._amount);
				int removedItemAmount = int.Parse(_amount);
				if(removedItemAmount <= currItemAmount){
					result = true;
					currItemAmount -= removedItemAmount;
					if(currItemAmount == 0){
						_list.Remove(i);
						Destroy(i.gameObject);
					}else{
						i._amount = currItemAmount.ToString();
					}
				}
				// Stops at the first id match whether or not it had enough, and leaving right
				// after Remove keeps the foreach from continuing over the changed list.
				break;
			}
		}
		return result;
	}
}
