using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

/// <summary>
/// Base of the Atlas_* icon classes: finds an NGUI atlas by name, from Resources or from an asset
/// bundle, and keeps every atlas found in atlasList so that each is loaded once.
/// </summary>
public class Atlas_Controller : MonoBehaviour {

	public List<UIAtlas> atlasList;

	private UIAtlas FindLoadedAtlas (string atlasName) {
		if (atlasList == null) {
			atlasList = new List<UIAtlas>();
		}
		return atlasList.Find(x => x != null && x.name == atlasName);
	}

	private UIAtlas AddAtlas (GameObject atlasObject, string atlasName) {
		UIAtlas atlas = atlasObject != null ? atlasObject.GetComponent<UIAtlas>() : null;
		if (atlas != null) {
			atlas.name = atlasName;
			atlasList.Add(atlas);
		}
		return atlas;
	}

	public UIAtlas FindAtlas (string path, string atlasName) {
		UIAtlas atlas = FindLoadedAtlas(atlasName);
		if (atlas == null) {
			atlas = AddAtlas(Resources.Load(path, typeof(GameObject)) as GameObject, atlasName);
		}
		return atlas;
	}

	public IEnumerator FindAtlasFromAssetBundle (string assetBundleName, string atlasName, Action<UIAtlas> newAction) {
		UIAtlas atlas = FindLoadedAtlas(atlasName);
		if (atlas == null) {
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, atlasName, typeof(GameObject));
			if (request != null) {
				yield return StartCoroutine(request);
				atlas = AddAtlas(request.GetAsset<GameObject>(), atlasName);
			}
		}
		newAction(atlas);
	}
}
