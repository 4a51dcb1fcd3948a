/*
 * Carries out an element-change action. The attacker gets the new element, and the skill's
 * cooldown is set to its maximum. A fixed animation plays, a matching visual effect and sound are
 * spawned, and one element buffer replaces any earlier one. Process completes only after the
 * animation clip has finished, so callers that await it do not overlap later steps with the
 * animation.
 */
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Resource;
using Fenratro.Utility;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    public class ChangeElementProcessStrategy : BattleProcessStrategy
    {
        public ChangeElementProcessStrategy(WuxiaBattleManager manager, IDataProvider data, IResourceProvider resource) 
            : base(manager, data, resource)
        {
        }

        public override async Task Process(BattleEventArgs arg)
        {
            // The cast assumes the dispatcher only sends ChangeElementEventArgs to this strategy;
            // any other argument type gives null here.
            ChangeElementEventArgs e = arg as ChangeElementEventArgs;
            e.Attacker.Element = e.Element;  // 機件即取得受頓悟影響
            // Setting CurrentCD to MaxCD puts the skill on a full cooldown as soon as it is used.
            e.Skill.CurrentCD = e.Skill.MaxCD;
            AnimationClip clip_atk00 = e.Attacker.Actor.PlayAnimation("m_empty_five00");
            ChangeElementEffect(e.Attacker.gameObject, e.Attacker.transform.position, e.Element);
            AddElementBuffer(e.Attacker, e.Element);//避免覆蓋技能後破功
            // The wait length comes from the clip returned by PlayAnimation, so the await lasts
            // exactly as long as that animation.
            await AsyncTools.Delay(clip_atk00.length);
            
        }

        /// <summary>
        /// Only values from Metal through Earth are handled; anything outside that range returns
        /// before any buffer is removed. All five element buffers are removed before one is added,
        /// so a unit holds at most one of them, and switching from Fire to Water leaves only the
        /// water buffer.
        /// </summary>
        protected void AddElementBuffer(WuxiaUnit unit, int element)
        {
            if (element < (int)Element.Metal || element > (int)Element.Earth) return;
            unit.RemoveBuffer("special_skill0101_gold");
            unit.RemoveBuffer("special_skill0101_wood");
            unit.RemoveBuffer("special_skill0101_water");
            unit.RemoveBuffer("special_skill0101_fire");
            unit.RemoveBuffer("special_skill0101_earth");
            switch (element)
            {
                case (int)Element.Metal:
                    unit.AddBuffer("special_skill0101_gold", true);
                    break;
                case (int)Element.Wood:
                    unit.AddBuffer("special_skill0101_wood", true);
                    break;
                case (int)Element.Water:
                    unit.AddBuffer("special_skill0101_water", true);
                    break;
                case (int)Element.Fire:
                    unit.AddBuffer("special_skill0101_fire", true);
                    break;
                case (int)Element.Earth:
                    unit.AddBuffer("special_skill0101_earth", true);
                    break;
            }
        }

        /// <summary>
        /// Uses the same Metal-to-Earth range check as AddElementBuffer, so the switch below always
        /// assigns a key.
        /// </summary>
        protected void ChangeElementEffect(GameObject obj, Vector3 position, int element)
        {
            if (element < (int)Element.Metal || element > (int)Element.Earth) return;
            // 顯示全員特效
            string key = "";
            switch (element)
            {
                case (int)Element.Metal:
                    key = "effect_buff_gold";
                    break;
                case (int)Element.Wood:
                    key = "effect_buff_wood";
                    break;
                case (int)Element.Water:
                    key = "effect_buff_water";
                    break;
                case (int)Element.Fire:
                    key = "effect_buff_fire";
                    break;
                case (int)Element.Earth:
                    key = "effect_buff_earth";
                    break;
            }
            // The effect key is appended to a fixed folder and then placed into the GameConfig
            // path format. Metal, for example, yields ".../0_atk_effect_cn/effect_buff_gold".
            string path = string.Format(GameConfig.EffectPrefabPathFormat, "Effect_Prefab/0_atk_effect_cn/" + key);
            GameObject effectPrefab = resource.Load<GameObject>(path);
            // The position is set on the loaded prefab itself, so the instance created on the next
            // line starts at the unit's position.
            effectPrefab.transform.position = position;

            GameObject effect = Extensions.Instantiate(effectPrefab);
            // The spawned effect is destroyed after 2 seconds, whatever the length of the
            // animation.
            UnityEngine.Object.Destroy(effect, 2f);

            // send sound event to audio manager
            SoundEventArgs soundArgs = new SoundEventArgs()
            {
                Parent = obj,
                SoundPath = "Audio/Sound/Battle/BTSE_Special.wav",
                Delay = 0,
                Is3D = false,
                SoundVolume = 1f
            };
            // The sound is sent as a 2D event at full volume and parented to the attacker's
            // object, leaving playback to whatever listens for SoundEventArgs.
            Game.Event.Send(soundArgs);

        }
    }
}
