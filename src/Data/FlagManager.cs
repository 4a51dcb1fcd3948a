/*
 * A table of integer flags keyed by string. Reading a flag that was never written gives 0 and does
 * not add it.
 */
using Fenratro.Data.Converter;
using Fenratro.Utility;
using MessagePack;

namespace Fenratro.Data
{
    /// <summary>
    /// 全域旗標, 未設定過的旗標值為 0
    /// </summary>
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, int, FlagManager>))]
    public class FlagManager : InheritableDictionary<string, int>
    {
        public override int this[string id]
        {
            get => ContainsKey(id) ? base[id] : 0;
            set => base[id] = value;
        }
    }
}
