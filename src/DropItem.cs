/// <summary>
/// One entry of a monster's drop list: the item, how many drop, and its weight among the entries.
/// </summary>
public class DropItem
{
	public string _item_id = string.Empty;
	public string _amount = "0";
	public string _percent = "0";
}
