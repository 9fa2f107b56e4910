using UnityEngine;

/// <summary>
/// Sits on a battle character. In CLIENT mode it has the character manager work out the current
/// character's stats from its base status, equipment and talents before the battle reads them; in
/// SERVER mode the server's status stands.
/// </summary>
public class Character_Stat_Calculate : MonoBehaviour
{
	void Awake()
	{
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			GameObject systemManager = GameObject.Find("Game_System_Manager");
			if (systemManager != null)
			{
				systemManager.GetComponentInChildren<CharacterManager>().CalculateStatusWithEquipment();
			}
		}
	}
}
