using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Attribute readers for the content tables: an attribute that is absent gives the default.
/// </summary>
public class GameDataUtility
{
	public static string getAttributeFromXmlNode(XmlNode _node, string _name, string _default)
	{
		if (_node == null || _node.Attributes == null)
			return _default;
		XmlAttribute attribute = _node.Attributes[_name];
		return attribute == null ? _default : attribute.Value;
	}

	public static string getAttributeFromXmlElement(XmlElement _element, string _name, string _default)
	{
		if (_element == null || !_element.HasAttribute(_name))
			return _default;
		return _element.GetAttribute(_name);
	}

	/// <summary>
	/// A comma-separated attribute as a list; absent or empty gives an empty list.
	/// </summary>
	public static List<string> getListFromXmlNode(XmlNode _node, string _name)
	{
		List<string> result = new List<string>();
		foreach (string value in getAttributeFromXmlNode(_node, _name, string.Empty).Split(','))
		{
			if (value.Trim() != string.Empty)
				result.Add(value.Trim());
		}
		return result;
	}

	public static List<int> getIntListFromXmlNode(XmlNode _node, string _name)
	{
		return getListFromXmlNode(_node, _name).ConvertAll(x => int.Parse(x));
	}

	/// <summary>
	/// The rows of a table: the children named _rowName of its root element.
	/// </summary>
	public static XmlNodeList getRowsFromXml(string _xml, string _rowName)
	{
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		return _xmlDocument.DocumentElement.SelectNodes(_rowName);
	}

	/// <summary>
	/// The ids of one character's rows in a per-character table (CHARACTER @ID / _rowName @ID), in
	/// order; none for an empty table.
	/// </summary>
	public static List<string> getCharacterRowIdsFromXml(string _xml, string _characterId, string _rowName)
	{
		List<string> ids = new List<string>();
		if (string.IsNullOrEmpty(_xml))
		{
			return ids;
		}
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		foreach (XmlNode character in _xmlDocument.GetElementsByTagName("CHARACTER"))
		{
			if (getAttributeFromXmlNode(character, "ID", string.Empty) != _characterId)
			{
				continue;
			}
			foreach (XmlNode node in character.ChildNodes)
			{
				if (node.Name == _rowName)
				{
					ids.Add(getAttributeFromXmlNode(node, "ID", string.Empty));
				}
			}
		}
		return ids;
	}
}
