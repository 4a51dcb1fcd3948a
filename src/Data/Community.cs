/*
 * Keeps per-id community state, an open flag and a favorability record, in a dictionary whose
 * indexer never returns a missing entry: reading an unknown id creates, stores and returns a
 * closed entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Utility;
using MessagePack;
using Newtonsoft.Json;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    [System.Serializable]
    public class CommunityData
    {
        public bool isOpen { get; set; } = false;

        public FavorabilityData Favorability
        {
            get; set;
        }

        public CommunityData(bool isOpen)
        {
            this.isOpen = isOpen;
            Favorability = new FavorabilityData();
        }

        public CommunityData()
        {
            Favorability = new FavorabilityData();
        }
    }

    [System.Serializable]
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, CommunityData, Community>))]
    public class Community : InheritableDictionary<string, CommunityData>
    {
        /// <summary>
        /// Excluded from both MessagePack and Json, so the provider is not serialized with the
        /// dictionary.
        /// </summary>
        [IgnoreMember, Newtonsoft.Json.JsonIgnore]
        public IDataProvider Data
        {
            get { return Game.Data; }
        }

        public Community() : base()
        {
        }

        public override CommunityData this[string id]
        {
            get
            {
                // Reading mutates: looking up "x" on an empty Community leaves one entry, "x",
                // with isOpen false.
                if (!this.ContainsKey(id))
                {
                    var data = new CommunityData(false);
                    this.Add(id, data);
                    return data;
                }
                else
                    return base[id];
            }
            set
            {
                // Assigning null removes a present entry and adds nothing, so the key disappears.
                if (this.ContainsKey(id) && (base[id] != null))
                {
                    this.Remove(id);
                }

                if(value !=null)
                this.Add(id, value);
            }
        }

    }
}
