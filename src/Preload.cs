using UnityEngine;

/// <summary>
/// Leaves the first scene once Game_System_Manager has built the tables. This object carries the
/// table managers, which every later scene finds by name, so it is kept across scene loads.
/// </summary>
public class Preload : MonoBehaviour
{
	public string nextSceneName = "Menu";

	public void ChangeScene()
	{
		DontDestroyOnLoad(gameObject);
		GameSceneUtility.LoadScene(nextSceneName);
	}
}
