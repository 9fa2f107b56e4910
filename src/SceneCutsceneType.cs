/// <summary>
/// Dialogue scenes: -1 plays nothing, 0 is the opening story, 1 to 15 the numbered cutscenes
/// (Special_Event_Control sets these numbers directly).
/// </summary>
public enum SceneCutsceneType
{
	Default = -1,
	Story = 0,
	DialogueKey1 = 1, DialogueKey2, DialogueKey3, DialogueKey4, DialogueKey5,
	DialogueKey6, DialogueKey7, DialogueKey8, DialogueKey9, DialogueKey10,
	DialogueKey11, DialogueKey12, DialogueKey13, DialogueKey14, DialogueKey15
}
