using System.Collections.Generic;

/// <summary>
/// Monsters met together; _monsterPositionList gives each one's spot, by index.
/// </summary>
public class MonsterGroup
{
	public string _id;
	public string _type;
	public string _value;
	public List<string> _monsterIdList;
	public List<string> _monsterPositionList;
}
