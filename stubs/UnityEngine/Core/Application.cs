// Stands in for UnityEngine.Application (paths, platform, language, Quit) with RuntimePlatform and SystemLanguage.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static bool isPlaying => true;
		public static string version => "1.0";

		public static RuntimePlatform platform =>
			OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";

		/// <summary>
		/// Here a PersistentData folder under the working directory, made on each read, not Unity's
		/// per-user folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				var name = CultureInfo.CurrentUICulture.Name;
				if (name == "" || name.StartsWith("en")) return SystemLanguage.English;
				if (name == "zh-CN" || name == "zh-SG" || name.StartsWith("zh-Hans")) return SystemLanguage.ChineseSimplified;
				if (name.StartsWith("zh-")) return SystemLanguage.ChineseTraditional;
				if (name == "zh") return SystemLanguage.Chinese;
				if (name.StartsWith("ja")) return SystemLanguage.Japanese;
				if (name.StartsWith("ko")) return SystemLanguage.Korean;
				return SystemLanguage.Unknown;
			}
		}

		public static void Quit() => EngineLoop.QuitRequested = true;
		/// <summary>
		/// Ignores exitCode, which Unity passes to the exiting process.
		/// </summary>
		public static void Quit(int exitCode) => Quit();
	}
}
