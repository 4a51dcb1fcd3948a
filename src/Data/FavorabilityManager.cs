/*
 * Keeps one FavorabilityData per id and serializes through a MessagePack formatter for this
 * dictionary type.
 */
using Fenratro.Data.Converter;
using Fenratro.Utility;
using MessagePack;

namespace Fenratro.Data
{
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, FavorabilityData, FavorabilityManager>))]
    public class FavorabilityManager : InheritableDictionary<string, FavorabilityData>
    {
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        public override FavorabilityData this[string id]
        {
            get
            {
                // Unlike the behaviour cache, a missing id never throws. Reading any id creates,
                // stores and returns an empty FavorabilityData, so a lookup alone adds an entry to
                // the dictionary.
                if (this.ContainsKey(id) == false)
                {
                    // 允許對象沒有對應的劇本資料
                    FavorabilityData data = new FavorabilityData();
                    Add(id, data);
                }
                return base[id];
            }
            set
            {
                // Setting null clears an existing non-null entry and stores nothing.
                if (ContainsKey(id) && base[id] != null)
                {
                    Remove(id);
                }
                if (value != null)
                {
                    Add(id, value);
                }
            }
        }
    }
}
