/*
 * Item effect that adds or removes one battle buffer on a unit, chosen by a numeric method code.
 */
using Fenratro.Battle;
using Fenratro.Flow;

namespace Fenratro.Data
{
    [Fenratro.Flow.Description("狀態增減")]
    public class PropsBuffer : PropsEffect
    {
        /// <summary>
        /// 狀態編號
        /// </summary>
        [DisplayName("狀態編號")]
        public string BufferId;
        /// <summary>
        /// 方法
        /// </summary>
        [DisplayName("1.增加 2.減少")]
        public int Method;

        public PropsBuffer()
        {
            Type = PropsEffectType.BattleBuffer;
        }

        public PropsBuffer(string bufferid, string method)
        {
            Type = PropsEffectType.BattleBuffer;
            BufferId = bufferid;
            // int.Parse throws on non-numeric text, so a bad method value fails while the effect
            // is being built.
            Method = int.Parse(method);
        }

        public override bool AttachPropsEffect(WuxiaUnit user)
        {
            // 1 adds the buffer and 2 removes it; any other code does nothing yet still reports
            // success.
            switch (Method)
            {
                case 1:
                    user.AddBuffer(BufferId, false);
                    break;
                case 2:
                    user.RemoveBuffer(BufferId);
                    break;
            }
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
            return string.Format("({0}, {1}, {2})", Type.ToString(), BufferId, Method);
        }
    }
}
