/*
 * Stores inspector-set font sizes and font names under en, th and jp prefixes.
 */
using UnityEngine;

public class Setting_Text : MonoBehaviour {

	public int en_fontSize;
	public int th_fontSize;
	public int jp_fontSize;
	public string en_fontName;
	public string th_fontName;
	public string jp_fontName;

}
