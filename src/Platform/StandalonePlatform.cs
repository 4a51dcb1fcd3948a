/*
 * Local-file platform without an achievement service. Achievement calls report false, achievement
 * data is kept as a JSON file, and every word passes the filter.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Fenratro.Data;

namespace Fenratro.Platform
{
    public class StandalonePlatform : PlatformBase
    {
        public List<PathOfWuxiaSaveHeader> Saves { get; set; }

        public List<PathOfWuxiaSaveHeader> AutoSaves { get; set; }

        public override bool Initialize()
        {
            // Both slot lists are read once here; this class does not refresh them after later
            // saves.
            Saves = ListSaveHeaderFile(GameSaveType.Manual);
            AutoSaves = ListSaveHeaderFile(GameSaveType.Auto);
            return true;
        }

        public override bool SetAchievement(string id, int current_value, int max_value)
        {
            return false;
        }

        public override bool GetAchievement(string id)
        {
            return false;
        }

        public override bool ClearAchievement(string id)
        {
            return false;
        }

        public override AchievementData LoadAchievementFile(string filename)
        {
            // A missing file gives null; a JSON parse error is not caught here.
            if (!File.Exists(filename)) return null;
            string json = File.ReadAllText(filename);
            return JsonConvert.DeserializeObject<AchievementData>(json);
        }

        public override bool SaveAchievementFile(AchievementData data, string filename)
        {
            try
            {
                string json = JsonConvert.SerializeObject(data);
                File.WriteAllText(filename, json);
                return true;
            }
            catch
            {
                // Any serialization or write exception turns into false.
                return false;
            }
        }

        public override bool CheckWordLegality(string word) => true;
    }
}
