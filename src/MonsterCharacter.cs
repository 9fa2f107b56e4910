using System.Collections.Generic;

/// <summary>
/// A monster of the Resource_Monster table: its base status, the skills it attacks with and the
/// items it can drop.
/// </summary>
public class MonsterCharacter : Character
{
	public string _type = string.Empty;
	public string _value = string.Empty;
	public string _element = string.Empty;
	public List<Skill> _skillList = new List<Skill>();
	public List<DropItem> _dropItemList = new List<DropItem>();
}
