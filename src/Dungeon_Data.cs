using UnityEngine;

/// <summary>
/// On each dungeon board prefab: the place it shows (its background and battle stage names) and the
/// bounds the camera may be dragged within.
/// </summary>
public class Dungeon_Data : MonoBehaviour {

	public string dungeon_placeName;
	public string dungeon_battlePlaceName;
	public float dungeon_minX;
	public float dungeon_maxX;
	public float dungeon_minY;
	public float dungeon_maxY;
}
