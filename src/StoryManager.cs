using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Story scripts by scene id ("0000_intro_belphegor_battle", "0101_before"), each a list of
/// commands (name, value, sub-commands) kept as objects under this manager. CreateStoryObject
/// plays one scene; CheckStoryFinish stays true while it plays.
/// </summary>
public class StoryManager : MonoBehaviour
{
	private Dictionary<string, List<StoryCommand>> storyList = new Dictionary<string, List<StoryCommand>>();
	private GameObject currentStoryObject;

	public IEnumerator CreateStoryAsset(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "STORY"))
		{
			string sceneId = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			GameObject storyObject = new GameObject("Story-" + sceneId);
			storyObject.transform.parent = this.transform;
			storyList[sceneId] = createCommandListWithXml(_element.SelectNodes("COMMAND"), storyObject.transform);
		}
		yield return null;
	}

	private List<StoryCommand> createCommandListWithXml(XmlNodeList _nodeList, Transform parent)
	{
		List<StoryCommand> commandList = new List<StoryCommand>();
		foreach (XmlNode _element in _nodeList)
		{
			StoryCommand command = new GameObject().AddComponent<StoryCommand>();
			command.setCommandName(GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty));
			command.setCommandValue(GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty));
			command.gameObject.name = "StoryCommand-" + command.getCommandName();
			command.transform.parent = parent;
			command.setSubCommandList(createCommandListWithXml(_element.SelectNodes("COMMAND"), command.transform));
			commandList.Add(command);
		}
		return commandList;
	}

	public bool HaveSceneId(string sceneId)
	{
		return storyList.ContainsKey(sceneId);
	}

	/// <summary>
	/// Plays the scene's commands, one a frame; an unknown id plays nothing.
	/// </summary>
	public void CreateStoryObject(string sceneId)
	{
		if (!HaveSceneId(sceneId))
		{
			Debug.Log("No story " + sceneId);
			return;
		}
		currentStoryObject = new GameObject("StoryObject-" + sceneId);
		StartCoroutine(PlayStory(currentStoryObject, storyList[sceneId]));
	}

	private IEnumerator PlayStory(GameObject storyObject, List<StoryCommand> commandList)
	{
		yield return StartCoroutine(PlayCommands(commandList));
		Destroy(storyObject);
		if (currentStoryObject == storyObject)
			currentStoryObject = null;
	}

	private IEnumerator PlayCommands(List<StoryCommand> commandList)
	{
		for (int i = 0; i < commandList.Count; i++)
		{
			Debug.Log("Story " + commandList[i].getCommandName() + " " + commandList[i].getCommandValue());
			yield return null;
			yield return StartCoroutine(PlayCommands(commandList[i].getSubCommandList()));
		}
	}

	/// <summary>
	/// True while a story plays.
	/// </summary>
	public bool CheckStoryFinish()
	{
		return currentStoryObject != null;
	}
}
