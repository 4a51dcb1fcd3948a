using Steamworks;
using UnityEngine;
using Ninject;
using Newtonsoft.Json;
using System.IO;
using System;
using Fenratro.Utility;
using Fenratro.Data;
using System.Threading.Tasks;

namespace Fenratro.Platform
{
    [DisallowMultipleComponent]
    public class SteamPlatform : PlatformBase
    {
        private const int MaxSaveFileCount = 20;
        const string SavePath = "PathOfWuxia_{0:00}.save";
        const string AutoSavePath = "PathOfWuxia_{0:00}.autosave";

        [Inject]
        public IKernel Kernel { get; set; }

        private static bool initialized = false;

        private bool ownsSteam = false;

        private static SteamAPIWarningMessageHook_t m_steamAPIWarningMessageHook;

        private string[] shieldedWords;

        public string PlayerName { get => SteamFriends.GetPersonaName(); }
        /// <summary>
        /// 屏蔽字
        /// </summary>
        public override bool Initialize()
        {
            if (initialized)
            {
                Destroy(this);
                return false;
            }

            const string path = "Text/ShieldedWord";
            var text = Resources.Load<TextAsset>(path);
            if (text != null)
            {
                string t = text.text;
                if (t is null)
                {
                    shieldedWords = new string[] { };
                    Logger.LogError("找不到辭彙檔案 : " + path);
                }
                else
                {
                    shieldedWords = t.Split('、');
                }
            }

            DontDestroyOnLoad(gameObject);
            if (!Packsize.Test())
            {
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
            }

            try
            {
                if (SteamAPI.RestartAppIfNecessary(Steamworks.AppId_t.Invalid))
                {
                    return false;
                }
            }
            catch (System.DllNotFoundException e)
            { // We catch this exception here, as it will be the first occurrence of it.
                Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
                return false;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return false;
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            // Valve's documentation for this is located here:
            // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            if (!SteamAPI.Init())
            {
                Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
                return false;
            }

            // Set up our callback to receive warning messages from Steam.
            // You must launch with "-debug_steamworks" in the launch command of the game when launching via Steam in order to be able to see these messages.
            m_steamAPIWarningMessageHook = (severity, message) => Debug.LogWarning(message);
            SteamClient.SetWarningMessageHook(m_steamAPIWarningMessageHook);

            return initialized = ownsSteam = true;
        }

        override public bool SetAchievement(string id, int current_value, int max_value)
        {
            bool result = false;
            if (max_value > 1)
            {
                result = SteamUserStats.SetStat('_' + id, current_value);
            }
            else
            {
                result = SteamUserStats.SetAchievement(id);
            }

            SteamUserStats.StoreStats();
            return result;
        }

        override public bool GetAchievement(string id)
        {
            bool result = false;
            int value = 0;

            bool r = SteamUserStats.GetAchievement(id, out result);
            return result;
        }

        override public bool ClearAchievement(string id)
        {
            int value = 0;
            bool r = SteamUserStats.GetStat("_" + id, out value);
            if (r)
            {
                SteamUserStats.SetStat("_" + id, 0);
            }
            return SteamUserStats.ClearAchievement(id);
        }

        public override AchievementData LoadAchievementFile(string filename)
        {
            if (!SteamRemoteStorage.FileExists(filename)) return null;
            int size = SteamRemoteStorage.GetFileSize(filename);
            byte[] buffer = new byte[size];

            int count = SteamRemoteStorage.FileRead(filename, buffer, buffer.Length);
            string json = System.Text.Encoding.UTF8.GetString(buffer);

            return JsonConvert.DeserializeObject<AchievementData>(json);
        }

        public override bool SaveAchievementFile(AchievementData data, string filename)
        {
            string json = JsonConvert.SerializeObject(data);

            int cbData = System.Text.Encoding.UTF8.GetByteCount(json);
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(json);
            if (SteamRemoteStorage.FileExists(filename))
            {
                SteamRemoteStorage.FileDelete(filename);
            }
            return SteamRemoteStorage.FileWrite(filename, buffer, cbData);
        }

        public override bool CheckWordLegality(string word)
        {
            if (shieldedWords == null) return true;
            for (int i = 0; i < shieldedWords.Length; ++i)
            {
                if (shieldedWords[i].IsNullOrEmpty()) continue;
                if (word.Contains(shieldedWords[i])) return false;
            }
            return true;
        }

        public int GetFileCount() => SteamRemoteStorage.GetFileCount();

        public override bool IsSaveFileExist(string filename)
        {
            string fileName = Path.GetFileName(filename);
            return SteamRemoteStorage.FileExists(fileName);
        }

        public override void CopyFile(string oldFilename, string newFilename)
        {
            if (!SteamRemoteStorage.FileExists(oldFilename)) return;

            if (SteamRemoteStorage.FileExists(newFilename))
            {
                SteamRemoteStorage.FileDelete(newFilename);
            }

            int size = SteamRemoteStorage.GetFileSize(oldFilename);
            byte[] buffer = new byte[size];

            size = SteamRemoteStorage.FileRead(oldFilename, buffer, size);

            bool result = SteamRemoteStorage.FileWrite(newFilename, buffer, size);
            if (!result)
            {
                Logger.LogError("CopyFile error, oldFilename = " + oldFilename + ", newFilename = " + newFilename);
            }
        }

        public override void GetSaveFileHeader(string filename, ref PathOfWuxiaSaveHeader header)
        {
            if (!IsSaveFileExist(filename)) return;
            string fileName = Path.GetFileName(filename);
            int size = SteamRemoteStorage.GetFileSize(fileName);
            byte[] buffer = new byte[size];
            int count = SteamRemoteStorage.FileRead(fileName, buffer, buffer.Length);

            GameDataHepler.GetSaveHader(buffer, ref header);
        }

        public override GameData LoadFile(string filename)
        {
            string fileName = Path.GetFileName(filename);
            int size = SteamRemoteStorage.GetFileSize(fileName);
            byte[] buffer = new byte[size];
            int count = SteamRemoteStorage.FileRead(fileName, buffer, size);

            return GameDataHepler.LoadFile(buffer);
        }

        public override async Task<GameData> LoadFileAsync(string filename)
        {
            string name = Path.GetFileName(filename);
            int size = SteamRemoteStorage.GetFileSize(name);
            byte[] buffer = new byte[size];
            int count = SteamRemoteStorage.FileRead(name, buffer, size);

            return await GameDataHepler.LoadFileAsync(buffer);

        }

        public override bool SaveFile(GameData data, string filename)
        {
            string name = Path.GetFileName(filename);
            byte[] buffer = GameDataHepler.SaveFile(data);
            if (SteamRemoteStorage.FileExists(name))
            {
                SteamRemoteStorage.FileDelete(name);
            }
            return SteamRemoteStorage.FileWrite(name, buffer, buffer.Length);
        }

        public override async Task<bool> SaveFileAsync(GameData data, string filename)
        {
            string name = Path.GetFileName(filename);
            byte[] buffer = await GameDataHepler.SaveFileAsync(data);
            if (SteamRemoteStorage.FileExists(name))
            {
                SteamRemoteStorage.FileDelete(name);
            }

            return SteamRemoteStorage.FileWrite(name, buffer, buffer.Length);
        }

        public override DateTime GetFileTimeStamp(string filename)
        {
            string name = Path.GetFileName(filename);
            long timestamp = SteamRemoteStorage.GetFileTimestamp(name);
            DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            utcTime = utcTime.AddSeconds(timestamp);
            return utcTime.ToLocalTime();
        }

        public override void DeleteFile(string path)
        {
            string name = Path.GetFileName(path);
            SteamRemoteStorage.FileDelete(name);
        }

        public override System.Collections.Generic.List<PathOfWuxiaSaveHeader>
            ListSaveHeaderFile(GameSaveType Type = GameSaveType.Manual)
        {
            var result = new System.Collections.Generic.List<PathOfWuxiaSaveHeader>();
            string path = Type == GameSaveType.Auto ? AutoSavePath : SavePath;
            for (int i = 0; i < MaxSaveFileCount; ++i)
            {
                PathOfWuxiaSaveHeader header = null;

                string p = string.Format(path, i);

                if (SteamRemoteStorage.FileExists(p))
                {
                    GetSaveFileHeader(p, ref header);
                }
                else
                {
                    header = new PathOfWuxiaSaveHeader();
                }

                if (header == null) header = new PathOfWuxiaSaveHeader();

                result.Add(header);
            }
            return result;
        }

        void Update()
        {
            if (!initialized) return;
            SteamAPI.RunCallbacks();
        }
        /// <summary>
        /// 关闭游戏清理SteamAPI对象
        /// </summary>
        void OnDestroy()
        {
            if (!initialized || !ownsSteam) return;
            SteamAPI.Shutdown();
        }
    }
}
