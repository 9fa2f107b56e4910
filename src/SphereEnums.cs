/// <summary>
/// Sphere colours in GenSphere's order (SP1 to SP6); Random.Range(0, 6) picks one of them.
/// </summary>
public enum elementEnum { Water = 0, Earth = 1, Wind = 2, Fire = 3, Dark = 4, Light = 5 }

public enum elementsStrEnum { water, earth, wind, fire, dark, light }

/// <summary>
/// Slot states besides a colour; GenSphere's refill treats -1 as an empty slot.
/// </summary>
public enum sphereStatusEnum { Empty = -1, Using_To_Attack = -2 }

public enum playModeEnum { belphegor }

/// <summary>
/// Combo particle index after the six colours.
/// </summary>
public enum sphereEnum { ComboMatch = 6 }
