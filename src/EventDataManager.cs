/*
 * Reads the EVENT rows of an event table into EventData objects appended to _list, which
 * Get_EventDataById searches by id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class EventDataManager : MonoBehaviour
{
	public List<EventData> _list = new List<EventData>();

	/// <summary>
	/// Parsing finishes before the yield. An absent SEASON reads as "1" and other absent fields as
	/// empty. _list is never cleared, so loading twice duplicates every event.
	/// </summary>
	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "EVENT"))
		{
			EventData eventData = new EventData();
			eventData._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			eventData._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			eventData._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			eventData._season = GameDataUtility.getAttributeFromXmlNode(_element, "SEASON", "1");
			eventData._start_date = GameDataUtility.getAttributeFromXmlNode(_element, "START_DATE", string.Empty);
			eventData._end_date = GameDataUtility.getAttributeFromXmlNode(_element, "END_DATE", string.Empty);
			_list.Add(eventData);
		}
		yield return null;
	}

	/// <summary>
	/// Null for an id that is not in the table.
	/// </summary>
	public EventData Get_EventDataById(string eventId)
	{
		// With duplicate ids, the first in table order is returned.
		return _list.Find(x => x._id == eventId);
	}
}
