/*
 * Holds the data a nurturance panel shows: background and movie keys, stat entries keyed by name,
 * and an ordered list of tips. ValueInfo records a stat's current value, its cap, the experience
 * being added and the resulting total. Callers fill a NurturanceUIInfo through AddValueInfo and
 * AddTipInfo, read stats back with GetValueInfo, and call Clear to empty every key and collection.
 */
using System.Collections.Generic;


namespace Fenratro.UI
{
    public class ValueInfo
    {
        public string key;
        public int value;
        public int max;
        public int addexp;
        public int afteraddvalue;
        /// <summary>
        /// The parameterless form leaves key as an empty string, so several such entries added to
        /// one panel would overwrite each other under that key.
        /// </summary>
        public ValueInfo()
        {
            key = "";
            value = 0;
            max = 0;
            addexp = 0;
            afteraddvalue = 0;
        }
        public ValueInfo(string key,int value = 0,int max = 0,int addexp = 0)
        {
            this.key = key;
            this.value = value;
            this.max = max;
            this.addexp = addexp;
            // The total is computed only here, so later edits to value or addexp do not update it;
            // for example value 10 with addexp 5 gives 15.
            this.afteraddvalue = value+addexp;
        }
    }
    public class TipInfo
    {
        public WGTip.TipType type;
        public string title;
        public string value;
    }

    public class NurturanceUIInfo
    {
        /// <summary> 背景圖Key </summary>
        public string background;

        /// <summary> 影片Key </summary>
        public string eventmovienumber;
        public string nurturancemovienumber;


        /// <summary> 數值資訊 </summary>
        public Dictionary<string, ValueInfo> ValueInfos = new Dictionary<string, ValueInfo>();

        /// <summary> 提示資訊 </summary>
        public List<TipInfo> TipInfos = new List<TipInfo>();

        /// <summary> 清除所有資料 </summary>
        public void Clear()
        {
            background = string.Empty;
            nurturancemovienumber = string.Empty;
            eventmovienumber = string.Empty;
            ValueInfos.Clear();
            TipInfos.Clear();
        }
        /// <summary> 新增Panel數值資訊 </summary>
        public void AddValueInfo(ValueInfo info)
        {
            // A key already present is replaced rather than rejected, so the last info added for a
            // key wins; a null key throws from the dictionary.
            if (ValueInfos.ContainsKey(info.key))
            {
                ValueInfos[info.key] = info;
            }
            else
            {
                ValueInfos.Add(info.key, info);
            }
        }
        /// <summary>
        /// Returns null for an unknown key, so callers must check before reading fields.
        /// </summary>
        public ValueInfo GetValueInfo(string key)
        {
            if (ValueInfos.ContainsKey(key))
            {
                return ValueInfos[key];
            }
            else
            {
                return null;
            }
        }


        /// <summary> 新增Panel提示資訊 </summary>
        public void AddTipInfo(WGTip.TipType type, string title, string value)
        {
            TipInfo info = new TipInfo()
            {
                type = type,
                title = title,
                value = value
            };
            // Tips are appended in call order and duplicates are kept.
            TipInfos.Add(info);
        }
    }
}
