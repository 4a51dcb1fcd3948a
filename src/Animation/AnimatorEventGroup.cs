using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;
using Fenratro.Data.Converter;
using Fenratro.Flow;

namespace Fenratro.Animation
{
    public class AnimatorEventTrack : IAnimatorEventTrack
    {
        public static readonly JsonSerializerSettings SerializeSetting;

        static AnimatorEventTrack()
        {
            // No type names are written. The node subtype is resolved by the integer map in
            // ObjectJsonConverter instead.
            var serializeSetting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
                PreserveReferencesHandling = PreserveReferencesHandling.None,
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                Binder = new CustomSerializationBinder(),
            };

            serializeSetting.Converters = new List<JsonConverter>
            {
                new Vector2JsonConverter(),
                new Vector3JsonConverter(),
                new ObjectJsonConverter(typeof(AnimatorEventNode), new Dictionary<int, Type>
                {
                    {1, typeof(DebugEventNode)},
                    {101, typeof(EffectEventNode)},
                    {102, typeof(AudioEventNode)},
                }),
            };

            SerializeSetting = serializeSetting;
        }

        public static AnimatorEventTrack LoadFromFile(string filename)
        {
            // A null or empty name, or "0", means the clip has no track.
            if (string.IsNullOrEmpty(filename) || filename == "0")
                return null;

            // Any failure, whether loading the bytes or parsing the JSON, is logged and turned
            // into a null result.
            try
            {
                byte[] bytes = Game.Resource.LoadBytes(string.Format(GameConfig.EffectPathFormat, filename));
                var json = System.Text.Encoding.UTF8.GetString(bytes);
                return JsonConvert.DeserializeObject<AnimatorEventTrack>(json, SerializeSetting);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(string.Format("Failed to load animator event track '{0}': {1}", filename, e));
                return null;
            }
        }

        public static AnimatorEventTrack Load(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;

            // Unlike LoadFromFile, this has no catch, so a JSON error reaches the caller.
            return JsonConvert.DeserializeObject<AnimatorEventTrack>(str, SerializeSetting);
        }

        public string Description { get; set; }

        public string ClipName { get; set; }

        /// <summary>
        /// Holds the time given to the previous Update call; a smaller new time is read as a loop
        /// restart.
        /// </summary>
        public float Time { get; set; }

        /// <summary>
        /// Update fires nodes in list order and stops at the first node that is still in the
        /// future, so the list must be sorted by ascending time.
        /// </summary>
        public List<AnimatorEventNode> EventList { get; set; }

        public AnimatorEventTrack()
        {
            EventList = new List<AnimatorEventNode>();
        }

        /// <summary>
        /// Index of the next node that has not fired yet.
        /// </summary>
        int currentEventIndex = 0;

        /// <summary>
        /// 更新目前時間
        /// </summary>
        /// <param name="currentTime">目前時間</param>
        public void Update(GameObject go, float currentTime)
        {
            // When time goes backwards, the nodes left over from the previous pass fire before the
            // reset. Example: with nodes at 0.2, 0.5 and 0.9, Time at 0.8 and a new time of 0.1,
            // the 0.9 node fires, the index goes back to 0, and nothing at or before 0.1 fires.
            if (Time > currentTime)
            {
                for (int i = currentEventIndex; i < EventList.Count; i++)
                {
                    EventList[i].Execute(go);
                }

                Time = 0;
                currentEventIndex = 0;
            }

            if (currentEventIndex < EventList.Count)
            {
                var node = EventList[currentEventIndex];
                // One call can fire several nodes if the time jumps past them all.
                while (node.time <= currentTime)
                {
                    node.Execute(go);
                    currentEventIndex++;

                    if (currentEventIndex < EventList.Count)
                    {
                        node = EventList[currentEventIndex];
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Saved so that the next call can detect a loop.
            Time = currentTime;
        }
    }

    /// <summary>
    /// Track that does nothing; Default is one shared instance.
    /// </summary>
    public class DummyAnimatorEventTrack : IAnimatorEventTrack
    {
        public static DummyAnimatorEventTrack Default { get => _defaultValue; }
        static DummyAnimatorEventTrack _defaultValue = new DummyAnimatorEventTrack();

        public float Time { get; set; }

        public void Update(GameObject go, float time)
        { }
        public void Reset() { }
    }
}
