using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Guild emblem parts (symbol, frame, ornament) and their colours: each part has its atlas
/// "Guild_&lt;part&gt;_Atlas" in the icon bundle and sprites named "&lt;part&gt;_&lt;two-digit id&gt;"; a colour
/// travels as one int, 0xRRGGBB.
/// </summary>
public class Atlas_Guild_Controller : Atlas_Controller {

	public IEnumerator SelectGuildIconComponentAtlas (string part, Action<UIAtlas> newAction) {
		yield return StartCoroutine(FindAtlasFromAssetBundle("icon_atlas_bundle", "Guild_" + part + "_Atlas", newAction));
	}

	public string SelectGuildIconComponentSpriteName (int partId, string part) {
		return part + "_" + partId.ToString("00");
	}

	public Color ConvertColorFromIntToColor (int value) {
		return new Color(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	public int ConvertColotFromColorToInt (Color color) {
		return (Mathf.RoundToInt(color.r * 255f) << 16) | (Mathf.RoundToInt(color.g * 255f) << 8) | Mathf.RoundToInt(color.b * 255f);
	}
}
