/// <summary>
/// Shared constants: the map difficulty and the ReconnectProcess values kept in PlayerPrefs.
/// </summary>
public class GameConstants
{
	public enum GAME_MODE { NORMAL, HARD }

	// ReconnectProcess: 0 = nothing to resume, 1 = in the tutorial (2 after a login, 3 in battle
	// are set as plain numbers by the services).
	public enum GameConnection { notInteracted = 0, InTutorial = 1 }
}
