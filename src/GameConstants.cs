/// <summary>
/// Shared constants: the ReconnectProcess values kept in PlayerPrefs; the map difficulty is in
/// GameConstants_GameMode.cs.
/// </summary>
public partial class GameConstants
{
	// ReconnectProcess: 0 = nothing to resume, 1 = in the tutorial (2 after a login, 3 in battle
	// are set as plain numbers by the services).
	public enum GameConnection { notInteracted = 0, InTutorial = 1 }
}
