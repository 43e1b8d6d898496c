/// <summary>
/// Kinds of obstacle matched by damage entries and usable objects.
/// </summary>
[System.Serializable]
public enum ObstacleType
{

	E_Undefined = 0,
	E_Alien,
	E_DarkRoom,
	E_Dog,
	E_Door_breakable,
	E_Door_with_key,
	E_Fire,
	E_ParasitedHuman,
	E_Zombie,
};
