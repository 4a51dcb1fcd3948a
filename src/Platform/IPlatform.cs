/*
 * Per-platform services that extend cloud file storage. They add initialization and achievement
 * set, get and clear calls. They also add achievement file load and save, and a legality check for
 * a word.
 */
using System;

namespace Fenratro.Platform
{
    /// <summary>
    /// 平台接口定義
    /// 不同平台實做
    /// </summary>
    public interface IPlatform : ICloudFileStorage
    {
        bool Initialize();

        //成就系統
        //設置成就(成就id 目前值 總共數值)
        bool SetAchievement(string id, int current_value, int max_value);

        //獲得成就(成就id)
        bool GetAchievement(string id);

        //清除成就(成就id)
        bool ClearAchievement(string id);

        AchievementData LoadAchievementFile(String filename);
        bool SaveAchievementFile(AchievementData data, string filename);
        //檢查此物件名稱是否符合字詞原則
        bool CheckWordLegality(string word);
    }
}
