/*
 * Actions that edit a CharacterBehaviour record in GameData.Behaviour: its talk id, animation and
 * turn flag, default position and facing, or scheduler id. Four of them take a behaviour id
 * directly and check that the record exists before writing. SetNpcCurrentTransformAction instead
 * finds the NPC entity in the current scene and writes to the behaviour its NpcComponent refers
 * to. Each returns false outside play mode or when a check fails, and true after writing.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{
    [DescriptionAttribute("動作/NPC 設定/對話")]
    [MenuOrderAttribute(2080)]
    public class SetNpcTalkIdAction : GameAction
    {
        [InputField("CharacterBehaviour 編號", true)]
        public string characterBehaviourId;

        [InputField("對話編號", true)]
        public string talkId;


        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // The talk id is checked before the behaviour lookup, so an empty talk id fails even
            // for a valid behaviour id.
            if (talkId.IsNullOrEmpty())
            {
                Logger.Log(string.Format("不可以將Talk設成空的, 至少要有 : ......"), Logger.LogLevel.ERROR);
                return false;
            }

            // This relies on the indexer giving null for an unknown id. The record is looked up
            // again for the write instead of being kept in a variable.
            if (Game.GameData.Behaviour[characterBehaviourId] == null)
            {
                Logger.Log("沒有編號" + characterBehaviourId + "的行為", Logger.LogLevel.ERROR);
                return false;
            }

            Game.GameData.Behaviour[characterBehaviourId].TalkId = talkId;
            return true;
        }
        public override string ToString()
        {
            return string.Format("CharacterBehaviour 編號: {0} 的對話變換為{1}", characterBehaviourId, talkId);
        }
    }
    [DescriptionAttribute("動作/NPC 設定/動畫")]
    [MenuOrderAttribute(2081)]
    public class SetNpcAnimationAction : GameAction
    {
        [InputField("CharacterBehaviour 編號", true)]
        public string characterBehaviourId;

        [InputField("動畫名稱", true)]
        public string animation;

        [InputField("對話是否轉身", true)]
        public bool isTurn;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // An empty animation is rejected before the lookup. When it passes, the animation and
            // the turn flag are written together.
            if (animation.IsNullOrEmpty())
            {
                Logger.Log(string.Format("不可以將ChrracterBehaviour 編號{0}的動畫換成空的, 至少要有stand", characterBehaviourId), Logger.LogLevel.ERROR);
                return false;
            }

            if (Game.GameData.Behaviour[characterBehaviourId] == null)
            {
                Logger.Log("沒有編號" + characterBehaviourId + "的行為", Logger.LogLevel.ERROR);
                return false;
            }

            Game.GameData.Behaviour[characterBehaviourId].Animation = animation;
            Game.GameData.Behaviour[characterBehaviourId].IsTurn = isTurn;
            return true;
        }
        public override string ToString()
        {
            string t = isTurn ? ", 對話時會轉身" : ", 對話時不會轉身";
            return string.Format("CharacterBehaviour 編號: {0} 的動畫變換為{1}, {2}", characterBehaviourId, animation, t);
        }
    }

    [DescriptionAttribute("動作/NPC 設定/預設位置和預設面向")]
    [MenuOrderAttribute(2082)]
    public class SetNpcTransformAction : GameAction
    {
        [InputField("CharacterBehaviour 編號", true)]
        public string characterBehaviourId;

        [InputField("位置")]
        public Vector3 position;

        [InputField("旋轉值")]
        public Vector3 rotation;
        [JsonIgnore]
        private GameObject location;

        public override bool GetValue()
        {
            if(!Application.isPlaying)
                return false;
            if (Game.GameData.Behaviour[characterBehaviourId] == null)
            {
                Logger.Log("沒有編號" + characterBehaviourId + "的行為", Logger.LogLevel.ERROR);
                return false;
            }

            Game.GameData.Behaviour[characterBehaviourId].Position = position;
            // The facing is stored as a unit direction, not as angles. For example, rotation (0,
            // 180, 0) stores about (0, 0, -1).
            Game.GameData.Behaviour[characterBehaviourId].Forward = (Quaternion.Euler(rotation) * Vector3.forward).normalized;
            return true;
        }
        public override string ToString()
        {
            // The position and rotation appear in the default Vector3 text format.
            return string.Format("CharacterBehaviour 編號: {0} 的位置變換為{1}, 旋轉變換為{2}", characterBehaviourId, position, rotation);
        }
    }

    [DescriptionAttribute("動作/NPC 設定/排程")]
    [MenuOrderAttribute(2083)]
    public class SetNpcSchedulerIdAction : GameAction
    {
        [InputField("CharacterBehaviour 編號", true)]
        public string characterBehaviourId;

        [InputField("排程編號", true)]
        public string schedulerId;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            if (Game.GameData.Behaviour[characterBehaviourId] == null)
            {
                Logger.Log("沒有編號" + characterBehaviourId + "的行為", Logger.LogLevel.ERROR);
                return false;
            }

            // Unlike talk id and animation, an empty or null scheduler id is accepted and written
            // as is. ToString shows it as NULL.
            Game.GameData.Behaviour[characterBehaviourId].SchedulerId = schedulerId;
            return true;
        }
        public override string ToString()
        {
            string t = schedulerId.IsNullOrEmpty() ? "NULL" : schedulerId;
            return string.Format("CharacterBehaviour 編號: {0} 的排程變換為{1}", characterBehaviourId, t);
        }
    }
    [DescriptionAttribute("動作/NPC 設定/當前行為預設位置和預設面向")]
    [MenuOrderAttribute(2084)]
    public class SetNpcCurrentTransformAction : GameAction
    {
        [InputField("npc 編號", true)]
        public string npcId;

        [InputField("位置")]
        public Vector3 position;

        [InputField("旋轉值")]
        public Vector3 rotation;
        [JsonIgnore]
        private GameObject location;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // This finds the NPC only if it exists in the current scene. A missing NPC is logged
            // at MESSAGE level, not ERROR, and returns false.
            Entity npc = GetEntity(npcId);
            if (npc == null)
            {
                Logger.Log(string.Format("當前場景中沒有npc : {0} , 不能更改當前行為預設位置和預設面向", npcId), Logger.LogLevel.MESSAGE);
                return false;
            }


            NpcComponent npcComponent = npc.GetComponent<NpcComponent>();
            // An entity without an NpcComponent changes nothing but still returns true.
            if (npcComponent != null)
            {
                // The record is reached through the NPC's current behaviour id. Unlike the other
                // nodes, there is no existence check on the looked-up record.
                Game.GameData.Behaviour[npcComponent.Behaviour.Id].Position = position;
                Game.GameData.Behaviour[npcComponent.Behaviour.Id].Forward = (Quaternion.Euler(rotation) * Vector3.forward).normalized;
            }
            return true;
        }
        public override string ToString()
        {
            return string.Format("npc 編號: {0} 的當前行為位置變換為{1}, 旋轉變換為{2}", npcId, position, rotation);
        }
    }
}
