/// <summary>
/// Three static switches shared game-wide, all starting false.
/// </summary>
public static class Cheats
{
	public static bool godmode;

	public static bool noAds;

	public static bool alwaysPerfect = false;
}
