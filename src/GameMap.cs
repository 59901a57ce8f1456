/// <summary>
/// Byte map IDs: regular maps use 1 to 10, test maps 101 to 104, and ANY is 254.
/// </summary>
public enum GameMap : byte
{
	CORPORATE_PARK = 1,
	HOLLOW = 2,
	SUNNSQUARE_MALL = 3,
	MUSEUM = 4,
	WONDERDOME = 5,
	BRIDGE = 6,
	CITADEL = 7,
	OVERHEAD = 8,
	BLACKFIELD = 9,
	HAKIM = 10,
	TEST1 = 101,
	TEST2 = 102,
	TEST3 = 103,
	TEST4 = 104,
	ANY = 254
}
