using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads a content table by name ("Load_Resource_Item"): the copy Game_Update_Manager downloaded
/// (kept in PlayerPrefs under that name, with or without its extension, or as a file under
/// Application.persistentDataPath), else the one shipped in Resources. What a load finds is kept
/// until it is read back with Get_XmlValue or Get_TextAsset.
/// </summary>
public class Load_Resource_Manager : MonoBehaviour
{
	private Dictionary<string, string> xmlValueList = new Dictionary<string, string>();
	private Dictionary<string, TextAsset> textAssetList = new Dictionary<string, TextAsset>();

	public IEnumerator LoadResource(string fileName)
	{
		string value = Get_DownloadedText(fileName, ".xml");
		if (value == null)
		{
			TextAsset asset = Resources.Load<TextAsset>(fileName);
			if (asset != null)
				value = asset.text;
		}
		xmlValueList[fileName] = value;
		yield return null;
	}

	public IEnumerator LoadResource_TextAsset(string fileName)
	{
		string value = Get_DownloadedText(fileName, ".csv");
		textAssetList[fileName] = value != null ? new TextAsset(value) : Resources.Load<TextAsset>(fileName);
		yield return null;
	}

	private string Get_DownloadedText(string fileName, string extension)
	{
		foreach (string key in new string[] { fileName, fileName + extension })
		{
			if (PlayerPrefs.GetString(key) != string.Empty)
				return PlayerPrefs.GetString(key);
		}
		string path = Path.Combine(Application.persistentDataPath, fileName + extension);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	/// <summary>
	/// The literal "null" when nothing was found.
	/// </summary>
	public string Get_XmlValue(string fileName)
	{
		string value;
		if (xmlValueList.TryGetValue(fileName, out value) && value != null)
			return value;
		return "null";
	}

	public TextAsset Get_TextAsset(string fileName)
	{
		TextAsset asset;
		textAssetList.TryGetValue(fileName, out asset);
		return asset;
	}
}
