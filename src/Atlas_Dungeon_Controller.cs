/*
 * Builds atlas names from place, job and sex and passes them to the inherited lookup helpers. The
 * stage background and event atlases come from asset bundles inside coroutines that report back
 * through a callback, while the player figure atlas is looked up at once from a resource path.
 */
using UnityEngine;
using System.Collections;

public class Atlas_Dungeon_Controller : Atlas_Controller {

	public IEnumerator SelectDungeonAtlas(string place, System.Action<UIAtlas> newAction)
	{
		if (atlasList == null)
		{
			atlasList = new System.Collections.Generic.List<UIAtlas>();
		}
		UIAtlas newAtlas = null;
		string assetBundleName = "dungeonstagebg_atlas_bundle";
		string atlasName = "Dungeon_" + place + "_BG_Atlas";
		
		// The lambda only fills the local. newAction runs after the inner coroutine ends, so it
		// gets whatever the lookup reported, or null if it never called back.
		yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName, atlasName, x => newAtlas = x));
		newAction(newAtlas);
	}
	
	public UIAtlas SelectPlayerFigure(string job, string sex)
	{
		if (atlasList == null)
		{
			atlasList = new System.Collections.Generic.List<UIAtlas>();
		}
		UIAtlas newAtlas;
		string th_atlas_path;
		// Sex comes before job, so sex "F" and job "W" give Character_Figure_FW_Atlas.
		string atlasName = "Character_Figure_" + sex + job + "_Atlas";
		th_atlas_path = "Dungeon/Character_Figure/" + atlasName;
		newAtlas = FindAtlas(th_atlas_path, atlasName);
		return newAtlas;
	}

	public IEnumerator SelectEventAtlas(System.Action<UIAtlas> newAction)
	{
		if (atlasList == null)
		{
			atlasList = new System.Collections.Generic.List<UIAtlas>();
		}
		UIAtlas newAtlas = null;
		string assetBundleName = "dungeonstageevent_atlas_bundle";
		string atlasName = "Dungeon_Event";
		
		yield return StartCoroutine(FindAtlasFromAssetBundle(assetBundleName, atlasName, x => newAtlas = x));
		newAction(newAtlas);
	}
}
