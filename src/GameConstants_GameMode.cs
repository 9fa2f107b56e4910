/// <summary>
/// The map difficulty, as Map_Difficulty_Controller.game_mode holds it.
/// </summary>
public partial class GameConstants
{
	public static class GAME_MODE
	{
		public const Map_Difficulty_Controller.Game_Mode NORMAL = Map_Difficulty_Controller.Game_Mode.Normal;
	}
}
