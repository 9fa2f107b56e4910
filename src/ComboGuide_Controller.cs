/*
 * Works out which combo guides to show from the player's combos and the spheres entered so far,
 * and drives the guide widgets. On start it finds CharacterManager under the "Game_System_Manager"
 * object and hands each guide the icon atlas for the current character's job. Check_ComboGuide
 * splits each combo whose 'Z' sphere is still undecided into two entries. Show_ComboGuide then
 * hides the guides, and fills and scales up one guide per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComboGuide_Controller : MonoBehaviour
{
	public ComboGuide_Setting[] comboGuideList;

	private CharacterManager character_manager;

	private List<string> newComboId;

	private List<string> newComboName;

	private List<string> newComboPattern;

	private void Start()
	{
		this.character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren< CharacterManager>();
		this.LoadAtlas();
	}

	private void LoadAtlas()
	{
		// The path uses the job twice, as Texture/Combo_Icon/<job>/Combo_Sphere_<job>. Each guide
		// needs this before Setting_Guide, since it is what assigns the guide's icon sprite
		// reference.
		UIAtlas atlas = (UIAtlas)Resources.Load("Texture/Combo_Icon/" + this.character_manager.GetCurrentPlayerCharacter()._job + "/Combo_Sphere_" + this.character_manager.GetCurrentPlayerCharacter()._job, typeof(UIAtlas));
		for (int i = 0; i < this.comboGuideList.Length; i++)
		{
			this.comboGuideList[i].LoadAtlas(atlas);
		}
	}

	/// <summary>
	/// The combo lists are read by index together, so they must be the same length. comboMaxCount
	/// and comboUseCount are expanded alongside the other lists before Show_ComboGuide indexes them
	/// by position in the expanded list.
	/// </summary>
	public void Check_ComboGuide(List<string> comboId, List<string> comboName, List<string> comboPattern, string spherePattern, List<int> comboMaxCount, List<int> comboUseCount)
	{
		this.newComboId = new List<string>();
		this.newComboName = new List<string>();
		this.newComboPattern = new List<string>();
		List<int> newMaxCount = new List<int>();
		List<int> newUseCount = new List<int>();
		for (int i = 0; i < comboPattern.Count; i++)
		{
			int num = this.CheckPattern_Z(comboPattern[i], spherePattern);
			string[] array = comboName[i].Split(new char[]
			{
				'/'
			});
			// Z not reached yet: the combo becomes two entries, one reading Z as '4' with the
			// first name part and one reading it as '5' with the second, so the name must contain
			// '/'. Example: pattern "1Z2", name "A/B" and spheres "1" give "142" with A and "152"
			// with B.
			if (num != -1)
			{
				this.newComboId.Add(comboId[i]);
				this.newComboId.Add(comboId[i]);
				this.newComboName.Add(array[0]);
				this.newComboName.Add(array[1]);
				this.newComboPattern.Add(comboPattern[i].Replace('Z', '4'));
				this.newComboPattern.Add(comboPattern[i].Replace('Z', '5'));
				newMaxCount.Add(comboMaxCount[i]);
				newMaxCount.Add(comboMaxCount[i]);
				newUseCount.Add(comboUseCount[i]);
				newUseCount.Add(comboUseCount[i]);
			}
			else
			{
				// Z already entered, or absent: a two-part name is chosen by the sphere at the Z
				// position, where '4' picks the first part. With spheres "15", the example above
				// shows only B. A name containing '/' therefore needs a 'Z' in its pattern, since
				// indexing at -1 throws.
				if (array.Length > 1)
				{
					int index = comboPattern[i].IndexOf('Z');
					if (spherePattern[index] == '4')
					{
						this.newComboName.Add(array[0]);
					}
					else
					{
						this.newComboName.Add(array[1]);
					}
				}
				else
				{
					this.newComboName.Add(comboName[i]);
				}
				this.newComboId.Add(comboId[i]);
				this.newComboPattern.Add(comboPattern[i]);
				newMaxCount.Add(comboMaxCount[i]);
				newUseCount.Add(comboUseCount[i]);
			}
		}
		this.Show_ComboGuide(this.newComboId, this.newComboName, this.newComboPattern, spherePattern, newMaxCount, newUseCount);
	}

	public void Hide_ComboGuide()
	{
		// Always shrinks exactly the first three guides, however many were shown.
		for (int i = 0; i < 3; i++)
		{
			iTween.ScaleTo(this.comboGuideList[i].gameObject, iTween.Hash(new object[]
			{
				"x",
				0f,
				"y",
				0f,
				"time",
				0.1f,
				"easetype",
				iTween.EaseType.easeInBack
			}));
		}
	}

	private void Show_ComboGuide(List<string> comboId, List<string> comboName, List<string> comboPattern, string spherePattern, List<int> comboMaxCount, List<int> comboUseCount)
	{
		this.Hide_ComboGuide();
		// comboGuideList needs at least as many guides as there are expanded entries, which can be
		// up to twice the number of input combos.
		for (int i = 0; i < comboId.Count; i++)
		{
			this.comboGuideList[i].Setting_Guide(comboId[i], comboName[i], comboPattern[i], spherePattern, comboMaxCount[i], comboUseCount[i]);
			iTween.ScaleTo(this.comboGuideList[i].gameObject, iTween.Hash(new object[]
			{
				"x",
				0.9f,
				"y",
				0.9f,
				"time",
				0.1f,
				"easetype",
				iTween.EaseType.easeOutBack
			}));
		}
	}

	/// <summary>
	/// Returns the index of 'Z' only when it lies beyond the last entered sphere. -1 means there is
	/// no Z or its sphere is already known. For example, "1Z2" gives 1 with spheres "1" and -1 with
	/// "15".
	/// </summary>
	private int CheckPattern_Z(string pattern, string sphereList)
	{
		int num = pattern.IndexOf('Z');
		if (num != -1 && sphereList.Length - 1 >= num)
		{
			num = -1;
		}
		return num;
	}
}
