// Stand-in for Steamworks.NET: answers as Steam does with no Steam client running (Init fails, every call that needs the client fails or does nothing).
using System.Text;

namespace Steamworks
{
	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public static class Packsize
	{
		public static bool Test() => true;
	}

	public static class SteamAPI
	{
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;

		/// <summary>
		/// Always false here; Steamworks.NET's Init gives true once it reaches a running Steam
		/// client.
		/// </summary>
		public static bool Init() => false;

		public static void RunCallbacks()
		{
		}

		public static void Shutdown()
		{
		}
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() => string.Empty;
	}

	public static class SteamUserStats
	{
		public static bool SetStat(string pchName, int nData) => false;

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			return false;
		}

		public static bool SetAchievement(string pchName) => false;

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}

		public static bool ClearAchievement(string pchName) => false;

		public static bool StoreStats() => false;
	}

	/// <summary>
	/// Never finds, reads or writes a file here, unlike Steam Cloud storage under a running client.
	/// </summary>
	public static class SteamRemoteStorage
	{
		public static bool FileExists(string pchFile) => false;

		public static int GetFileSize(string pchFile) => 0;

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead) => 0;

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData) => false;

		public static bool FileDelete(string pchFile) => false;

		public static int GetFileCount() => 0;

		public static long GetFileTimestamp(string pchFile) => 0;
	}
}
