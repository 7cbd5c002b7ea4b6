// Stand-in for Steamworks.NET (no Steam client and no licence for this game here): every call answers as Steam
// does when it is not running; SteamAPI.Init() always fails.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() => false;
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;
		public static void RunCallbacks() { }
		public static void Shutdown() { }
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() => false;
		public static bool StoreStats() => false;
		public static bool SetAchievement(string pchName) => false;
		public static bool ClearAchievement(string pchName) => false;

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() => new AppId_t(0);
	}

	public static class SteamFriends
	{
		public static void ActivateGameOverlay(string pchDialog) { }
	}

	public static class Packsize
	{
		public static bool Test() => true;
	}

	public static class DllCheck
	{
		public static bool Test() => true;
	}

	// Keeps the handler; with no Steam client no callback ever arrives.
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate handler;

		Callback(DispatchDelegate func) => handler = func;

		public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) => m_AppId = value;

		public static explicit operator AppId_t(uint value) => new AppId_t(value);
	}

	public enum EResult { k_EResultOK = 1 }

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
