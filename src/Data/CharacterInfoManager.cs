/*
 * Keeps per-character runtime data keyed by character id. An entry is created the first time it is
 * read, from the CharacterInfo definition in Game.Data, and every entry is kept in step with the
 * current round. Initialize prepares the entries already present, for example after MessagePack
 * loading, and then subscribes to the round manager. From then on, each round property change is
 * forwarded to every entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Fenratro.Manager;
using Fenratro.Utility;
using MessagePack;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, CharacterInfoData, CharacterInfoManager>))]
    public class CharacterInfoManager : InheritableDictionary<string, CharacterInfoData>
    {
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        [IgnoreMember]
        public GameData GameData => Game.GameData;

        public override CharacterInfoData this[string id]
        {
            get
            {
                // A missing id is built on first access: the definition is fetched, wrapped,
                // synced to the current round with the flag false, and stored.
                if (!ContainsKey(id))
                {
                    CharacterInfo info = Data.Get<CharacterInfo>(id);
                    if (info == null)
                    {
                        Logger.Log($"請檢查{nameof(CharacterInfo)}.txt 是否有該ID : {id}", Logger.LogLevel.ERROR, "white", "Item");
                        // An unknown id yields a fresh empty object that is not stored, so each
                        // later read repeats the lookup and the log.
                        return new CharacterInfoData();
                    }
                    try
                    {
                        CharacterInfoData entity = new CharacterInfoData(info);
                        entity.OnRoundChange(GameData.Round.CurrentRound, false);
                        Add(id, entity);
                    }
                    catch (Exception e)
                    {
                        Logger.Log($"找不到或讀取錯誤，{nameof(CharacterInfo)} ID = {id} , 其他資訊: {e}", Logger.LogLevel.ERROR, "white", "Item");
                    }
                }

                return base[id];
            }
            set
            {
                // Assigning null removes the existing entry and adds nothing back; assigning a
                // value replaces any non-null entry.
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
            foreach (KeyValuePair<string, CharacterInfoData> pair in this)
            {
                pair.Value.Id = pair.Key;
                pair.Value.AttachEquipEffect();

                pair.Value.AttachTraitEffect();
                pair.Value.OnRoundChange(GameData.Round.CurrentRound, true);

            }
            // Subscribing after the loop means the entries are already at the current round when
            // events start; each call to Initialize adds another subscription.
            GameData.Round.PropertyChanged += OnRoundChange;
        }

        private void OnRoundChange(object sender, PropertyChangedEventArgs e)
        {
            RoundManager round = sender as RoundManager;
            foreach (var pair in this)
            {
                pair.Value.OnRoundChange(round.CurrentRound, false);
            }
        }
    }
}
