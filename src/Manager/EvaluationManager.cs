/*
 * Keeps evaluation results per id as a dictionary of EvaluationData, each holding one bool slot
 * per EvaluationPoint member. The overridden indexer creates missing entries on read, so
 * SetEvaluatuin and OpenUIEvaluation always have an entry to work on. OpenUIEvaluation opens the
 * evaluation UI and passes it the id, that id's results and a movie id.
 */
using System;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.UI;
using Fenratro.Utility;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Manager
{
    [Serializable, MessagePackObject(true)]
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, EvaluationData, EvaluationManager>))]
    public class EvaluationManager : InheritableDictionary<string, EvaluationData>
    {
        [JsonIgnore, IgnoreMember]
        private UIManager UI => Game.UI;

        /// <summary>
        /// 評價重寫, 存取時若找不到會新建, 以防Select or Add報錯
        /// </summary>
        public override EvaluationData this[string id]
        {
            get
            {
                // Reading an unknown id adds a fresh all-false entry, so a read can change the
                // dictionary.
                if (id.IsNullOrEmpty() || !ContainsKey(id))
                {
                    Add(id, new EvaluationData());
                }

                return base[id];
            }
            set
            {
                // Null or empty ids are ignored. An existing entry is replaced by removing it and
                // then adding the new value.
                if (id.IsNullOrEmpty()) return;

                if (ContainsKey(id))
                {
                    Remove(id);
                }
                Add(id, value);
            }
        }

        public void SetEvaluatuin(string id, EvaluationPoint evaluationPoint, bool pass = true)
        {
            this[id].SetEvaluatuin(evaluationPoint, pass);
        }

        private UIEvaluation evaluation;
        public void OpenUIEvaluation(string id, string movieid)
        {
            evaluation = UI.Open<UIEvaluation>();
            // The null-conditional calls skip setup when Open returns null.
            evaluation?.SetEvaluation(id, this[id].Results);
            evaluation?.SetMovieId(movieid);
        }
    }

    [Serializable, MessagePackObject(true)]
    public class EvaluationData
    {
        public bool[] Results;

        [JsonIgnore, IgnoreMember]
        public GameData GameData => Game.GameData;

        /// <summary>
        /// The array length equals the number of EvaluationPoint members, so each enum value cast
        /// to int is its slot index. All slots start false.
        /// </summary>
        public EvaluationData() => Results = new bool[EnumCacheFor<EvaluationPoint>.Members.Count];

        public void SetEvaluatuin(EvaluationPoint evaluationPoint, bool pass = true)
        {
            // The enum value must map to an index inside Results, which holds for declared
            // EvaluationPoint members.
            Results[(int)evaluationPoint] = pass;
        }
    }
}
