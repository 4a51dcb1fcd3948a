/*
 * Base for stored references to table items: only Id is serialized, and Item looks the record up
 * by Id on first read and caches it.
 */
using Newtonsoft.Json;
using MessagePack;

namespace Fenratro.Data
{
    public abstract class TableData<T> where T : Item
    {
        public string Id;

        [JsonIgnore]
        [IgnoreMember]
        public T Item
        {
            get
            {
                if (item == null)
                {
                    T target = Game.Data.Get<T>(Id);
                    // A failed lookup is not cached, so later reads try again.
                    if (target == null)
                    {
                        return null;
                    }
                    item = target;
                }
                return item;
            }
            set
            {
                // Setting null clears the cache and makes the next read look up Id again.
                item = value;
            }
        }

        [JsonIgnore]
        [IgnoreMember]
        protected T item;
    }
}
