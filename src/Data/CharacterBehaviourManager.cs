/*
 * Caches one CharacterBehaviourData per id. Each entry is built on first read from the raw
 * CharacterBehaviour record that Game.Data returns. The dictionary is serialized through a
 * MessagePack formatter for this dictionary type, and Initialize later resets each cached entry
 * from its raw record.
 */
using Fenratro.Data.Converter;
using Fenratro.Utility;
using MessagePack;
using System;
using UnityEngine;

namespace Fenratro.Data
{
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, CharacterBehaviourData, CharacterBehaviourManager>))]
    public class CharacterBehaviourManager : InheritableDictionary<string, CharacterBehaviourData>
    {
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        public override CharacterBehaviourData this[string id]
        {
            get
            {
                if (this.ContainsKey(id) == false)
                {
                    // A missing raw record throws outside the try below, so its message is not
                    // wrapped by the second one. A constructor that throws is wrapped together
                    // with the id.
                    var raw = Data.Get<CharacterBehaviour>(id);
                    if (raw == null)
                    {
                        throw new Exception($"請檢查{"CharacterBehaviour"}.txt 是否有該ID : {id}");
                    }
                    try
                    {
                        var data = new CharacterBehaviourData(raw);
                        Add(id, data);
                    }
                    catch (Exception e)
                    {
                        throw new Exception($"找不到或讀取錯誤，{"CharacterBehaviour"} ID = {id} , 其他資訊: {e}");
                    }
                }
                return base[id];
            }
            set
            {
                // Assigning null removes a non-null entry and adds nothing.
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

        public void Initialize()
        {
            // Entries whose id no longer has a raw record are skipped and keep their current
            // state.
            foreach (var pair in this)
            {
                var raw = Data.Get<CharacterBehaviour>(pair.Key);
                if (raw == null)
                {
                    continue;
                }

                pair.Value.Revert(raw);
            }
        }
    }
}
