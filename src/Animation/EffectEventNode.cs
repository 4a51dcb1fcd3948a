/*
 * Serializable description of a visual effect that an animation track spawns: prefab, offset,
 * rotation and scale relative to an attach path, plus flags for target, emitter and parenting
 * behaviour. Execute copies every setting into an EffectEventArgs and sends it through Game.Event,
 * so the effect handler decides how to spawn it. The editor stage reads isOnTarget, relativePath,
 * position, rotation and scale to preview where the effect attaches. Fields marked JsonIgnore are
 * runtime-only and are not saved with the track.
 */
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Events;
using Fenratro.FSM.Player;
using Fenratro.Flow;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fenratro.Animation
{
    [EventNode("播放特效")]
    public class EffectEventNode : AnimatorEventNode
    {
        /// <summary>
        /// The format pads to three digits; for example, 5 gives "Link005".
        /// </summary>
        public const string PrefixLinkName = "Link{0:000}";

        public AnimalAttachPoint parentAttachPoint;

        /// <summary>
        /// Passed on as the event's Duration.
        /// </summary>
        [InputField("生存時間\n0 = Loop")]
        public float timeout = 1f;
        public string prefabName = string.Empty;
        public string relativePath = string.Empty;

        /// <summary>
        /// A converter set on the member takes precedence over the Vector3 converter in the track
        /// settings, so these three fields use the short form.
        /// </summary>
        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 position;

        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 rotation;

        /// <summary>
        /// Defaults to one, so a node saved without a scale keeps its unit size.
        /// </summary>
        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 scale = Vector3.one;

        [InputField("只產生在選擇的部隊上", false)]
        public bool onlySelect = false;

        [InputField("不黏在父物件上")]
        public bool ignoreParent;

        [InputField("忽略父物件的旋轉")]
        public bool ignoreParentRotation;

        [InputField("[戰鬥] 是否產生在目標上")]
        public bool isOnTarget;

        [InputField("[戰鬥] 發射特效")]
        public bool isEmitter;

        public string attachPointPath;
        public AnimalAttachPoint targetAttachPoint;

        [InputField("[戰鬥] 發射反向")]
        public bool isEmitReverse;

        [InputField("[戰鬥] 發射物件前方朝目標骨架")]
        public bool isEmitForward;

        [InputField("[招喚] 顯示招喚物", false)]
        public bool isShowSumon;

        [JsonIgnore]
        GameObject editableObject;
        [JsonIgnore]
        GameObject prefabObject;
        [JsonIgnore]
        Transform attachPoint;
        [JsonIgnore]
        System.Type enumType;
        [JsonIgnore]
        string[] names;
        [JsonIgnore]
        int[] values;
        [JsonIgnore]
        int animParentAttachPoint;
        [JsonIgnore]
        int animTargetAttachPoint;

        public override void Execute()
        {
            // With no parent, the event is sent with a null Source.
            Execute(null);
        }

        public override void Execute(GameObject parent)
        {
            // Unlike the audio node, this sends the event even when parent is null.
            base.Execute(parent);

            var e = new EffectEventArgs()
            {
                Source = parent,
                Duration = timeout,
                PrefabPath = prefabName,
                Position = position,
                Rotation = rotation,
                Scale = scale,
                ParentPath = relativePath,
                OnlySelect = onlySelect,
                IgnoreParent = ignoreParent,
                IgnoreParentRotation = ignoreParentRotation,
                IsOnTarget = isOnTarget,
                IsEmitter = isEmitter,
                IsEmitReverse = isEmitReverse,
                IsEmitForward = isEmitForward,
                AttachPointPath = attachPointPath,
                ParentAttachPoint = parentAttachPoint,
                TargetAttachPoint = targetAttachPoint,
                IsShowSumon = isShowSumon,
            };
            Game.Event.Send(e);
        }
    }
}
