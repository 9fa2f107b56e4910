/// <summary>
/// A game event: _type is pvp, tournament, dungeon or immortal_boss; dates as
/// "yyyy-MM-dd HH:mm:ss".
/// </summary>
public class EventData
{
	public string _id;
	public string _name;
	public string _type;
	public string _season;
	public string _start_date;
	public string _end_date;
}
