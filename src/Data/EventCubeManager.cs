/*
 * Caches one EventCubeData per id, built from the EventCube table row the first time that id is
 * read. Reading an id with no row throws an exception. Assigning to an id replaces its entry, and
 * assigning null removes it.
 */
using System;
using Fenratro.Data.Converter;
using Fenratro.Utility;
using MessagePack;

namespace Fenratro.Data
{
    /// <summary>
    /// EventCube 的位置與旋轉快取, 第一次讀取時由 EventCube 表建立
    /// </summary>
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, EventCubeData, EventCubeManager>))]
    public class EventCubeManager : InheritableDictionary<string, EventCubeData>
    {
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        public override EventCubeData this[string id]
        {
            get
            {
                // A missing entry is created and kept, so every later read of this id returns the
                // same object without going back to the table.
                if (!ContainsKey(id))
                {
                    EventCube eventCube = Data.Get<EventCube>(id);
                    if (eventCube == null)
                    {
                        throw new Exception($"請檢查{nameof(EventCube)}.txt 是否有該ID : {id}");
                    }
                    Add(id, new EventCubeData(eventCube));
                }
                return base[id];
            }
            set
            {
                if (ContainsKey(id))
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
