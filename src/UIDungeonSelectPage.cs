/// <summary>
/// Dungeon difficulty pages, with NORMAL 1, HARD 2 and VERY_HARD 3.
/// </summary>
public enum UIDungeonSelectPage
{
    NORMAL = 1,
    HARD,
	VERY_HARD
}
