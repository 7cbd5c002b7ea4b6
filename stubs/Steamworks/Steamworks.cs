namespace Steamworks
{
	public class Callback<T> { }
	public struct UserStatsReceived_t { }
	public struct UserAchievementStored_t { }
	public struct UserStatsStored_t { }
	public struct AppId_t { }
	public enum EResult { }
	public static class SteamAPI { }
	public static class SteamUserStats { }
	public static class SteamFriends { }
	public static class Packsize { }
	public static class DllCheck { }
}
