/*
 * Turns XML into BuffEffect objects cloned from _prototype. createListWithXml finds the first
 * EFFECT element and builds one effect per node from there onward through createWithXml.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class BuffEffectManager : MonoBehaviour
{

	public BuffEffect _prototype;

	public List<BuffEffect> createListWithXml(string _xml){
		List<BuffEffect> l = new List<BuffEffect>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(_xml);
		XmlNodeList list = doc.GetElementsByTagName("EFFECT");
		// Follows NextSibling from the first EFFECT, so it ends at the last child of that parent;
		// with no EFFECT element the list comes back empty.
		for(XmlNode node1 = list[0]; node1 != null; node1 = node1.NextSibling){
			BuffEffect item = createWithXml(node1.OuterXml);
			l.Add(item);
		}
		return l;
	}
	
	public BuffEffect createWithXml(string _xml){
		BuffEffect item = Instantiate(_prototype) as BuffEffect;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(_xml);

		XmlElement root = doc.DocumentElement;
		
		// Missing attributes become empty strings, and the clone's GameObject is named after the
		// id.
		item._id = GameDataUtility.getAttributeFromXmlElement(root, "ID", string.Empty);
		item._chance = GameDataUtility.getAttributeFromXmlElement(root, "CHANCE", string.Empty);
		item._life_time = GameDataUtility.getAttributeFromXmlElement(root, "LIFE_TIME", string.Empty);
		
		item.transform.name = "BuffEffect-" + item._id;
		
		return item;
	}
}
