/*
 * Item effect that removes buffers of one orientation from a battle unit at random, handing the
 * unit a count.
 */
using System;
using Fenratro.Battle;

namespace Fenratro.Data
{
    public class PropsClearBuffer : PropsEffect
    {
        /// <summary>
        /// 狀態類型
        /// </summary>
        [DisplayName("狀態類型")]
        public BufferOriented Oriented;
        /// <summary>
        ///移除數量
        /// </summary>
        [DisplayName("數量")]
        public int Count;

        public PropsClearBuffer()
        {
            Type = PropsEffectType.BattleClearBuffer;
        }

        public PropsClearBuffer(string oriented, string count) : base()
        {
            Type = PropsEffectType.BattleClearBuffer;
            // Enum.Parse here is case-sensitive and throws on an unknown name; int.Parse throws on
            // a non-numeric count.
            Oriented = (BufferOriented)Enum.Parse(typeof(BufferOriented), oriented);
            Count = int.Parse(count);
        }

        public override bool AttachPropsEffect(WuxiaUnit user)
        {
            // Returns true whatever the unit actually removed.
            user.RandomRemoveBuffer(Oriented, Count);
            return true;
        }

        /// <summary>
        /// Detaching does no work and returns true.
        /// </summary>
        public override bool DettachPropsEffect(WuxiaUnit user)
        {
            return true;
        }

        public override string ToText()
        {
            return string.Format("({0}, {1}, {2})", Type.ToString(), Oriented, Count);
        }
    }
}
