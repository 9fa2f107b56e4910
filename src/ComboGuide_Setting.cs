/*
 * Fills one combo guide widget: icon, name, remaining and maximum use counts as two digit sprites
 * each, and up to four sphere sprites. LoadAtlas must run before Setting_Guide, because only it
 * assigns the icon sprite reference. The other child references are looked up on the first
 * Setting_Guide call and cached through isSetting.
 */
using UnityEngine;

public class ComboGuide_Setting : MonoBehaviour
{
	private UIPanel combo_panel;

	private UISprite[] combo_sphere;

	private UISprite combo_icon;

	private UISprite combo_currentAmount1;

	private UISprite combo_currentAmount2;

	private UISprite combo_maxAmount1;

	private UISprite combo_maxAmount2;

	private UILabel combo_name;

	private bool isSetting;

	private void Start()
	{
	}

	public void LoadAtlas(UIAtlas newAtlas)
	{
		this.combo_icon = base.transform.Find("Combo_Icon").GetComponent< UISprite>();
		this.combo_icon.atlas = newAtlas;
	}

	public void Setting_Guide(string comboId, string comboName, string comboPattern, string spherePattern, int comboMaxCount, int comboUseCount)
	{
		this.Setting_Component();
		this.Setting_Icon(comboId);
		this.Setting_Name(comboName);
		this.Setting_Amount(comboMaxCount, comboUseCount);
		this.Setting_Sphere(this.CheckPattern(comboPattern, spherePattern));
		// The guide is dimmed to half alpha once the use count has reached the maximum.
		this.CanUseCombo(comboMaxCount > comboUseCount);
	}

	private void Setting_Component()
	{
		if (!this.isSetting)
		{
			this.combo_sphere = new UISprite[4];
			for (int i = 1; i <= 4; i++)
			{
				this.combo_sphere[i - 1] = base.transform.Find("Sphere_Guide_0" + i).GetComponent< UISprite>();
			}
			this.combo_currentAmount1 = base.transform.Find("Combo_Remain_Digit_1").GetComponent< UISprite>();
			this.combo_currentAmount2 = base.transform.Find("Combo_Remain_Digit_2").GetComponent< UISprite>();
			this.combo_maxAmount1 = base.transform.Find("Max_Digit_1").GetComponent< UISprite>();
			this.combo_maxAmount2 = base.transform.Find("Max_Digit_2").GetComponent< UISprite>();
			this.combo_name = base.transform.Find("Combo_Name").GetComponent< UILabel>();
			this.combo_panel = base.GetComponent< UIPanel>();
			this.isSetting = true;
		}
	}

	private void CanUseCombo(bool canUse)
	{
		if (canUse)
		{
			this.combo_panel.alpha = 1f;
		}
		else
		{
			this.combo_panel.alpha = 0.5f;
		}
	}

	private void Setting_Name(string comboName)
	{
		this.combo_name.text = comboName;
	}

	private void Setting_Amount(int comboMaxCount, int comboUseCount)
	{
		// Tens and units digits become sprite names. For example, a maximum of 15 with 3 used
		// shows "num_1","num_2" remaining and "num_1","num_5" maximum. The integer division
		// happens before Floor, so Floor does not change the value.
		int num = comboMaxCount - comboUseCount;
		this.combo_currentAmount1.spriteName = "num_" + Mathf.Floor((float)(num / 10));
		this.combo_currentAmount2.spriteName = "num_" + num % 10;
		this.combo_maxAmount1.spriteName = "num_" + Mathf.Floor((float)(comboMaxCount / 10));
		this.combo_maxAmount2.spriteName = "num_" + comboMaxCount % 10;
	}

	private void Setting_Sphere(string comboPattern)
	{
		// Shows the first four pattern characters, mapping 0–5 to the water, earth, wind, fire,
		// dark and light sprites; any other character leaves just "Button_". Slots past the end of
		// the pattern are hidden with alpha 0.
		for (int i = 0; i < 4; i++)
		{
			if (i < comboPattern.Length)
			{
				string str = "Button_";
				if (comboPattern[i] == '0')
				{
					str += "water";
				}
				else if (comboPattern[i] == '1')
				{
					str += "earth";
				}
				else if (comboPattern[i] == '2')
				{
					str += "wind";
				}
				else if (comboPattern[i] == '3')
				{
					str += "fire";
				}
				else if (comboPattern[i] == '4')
				{
					str += "dark";
				}
				else if (comboPattern[i] == '5')
				{
					str += "light";
				}
				this.combo_sphere[i].spriteName = str;
				this.combo_sphere[i].alpha = 1f;
			}
			else
			{
				this.combo_sphere[i].alpha = 0f;
			}
		}
	}

	private void Setting_Icon(string comboId)
	{
		// Uses the first four characters of the id as the sprite name, so the id must have at
		// least four.
		this.combo_icon.spriteName = comboId.Substring(0, 4);
	}

	/// <summary>
	/// Resolves placeholders against the spheres entered. X, Z and E take the sphere at the same
	/// position; if none is entered yet, X and E become '0' and Z becomes '5'. Y repeats the
	/// previous resolved character, so Y cannot come first, and other characters are copied.
	/// Example: "XY3" with spheres "2" gives "223".
	/// </summary>
	private string CheckPattern(string comboPattern, string spherePattern)
	{
		string text = string.Empty;
		for (int i = 0; i < comboPattern.Length; i++)
		{
			if (comboPattern[i] == 'X')
			{
				if (i < spherePattern.Length)
				{
					text += spherePattern[i];
				}
				else
				{
					text += '0';
				}
			}
			else if (comboPattern[i] == 'Y')
			{
				text += text[i - 1];
			}
			else if (comboPattern[i] == 'Z')
			{
				if (i < spherePattern.Length)
				{
					text += spherePattern[i];
				}
				else
				{
					text += '5';
				}
			}
			else if (comboPattern[i] == 'E')
			{
				if (i < spherePattern.Length)
				{
					text += spherePattern[i];
				}
				else
				{
					text += '0';
				}
			}
			else
			{
				text += comboPattern[i];
			}
		}
		return text;
	}
}
