/*
 * An item list entry: its Props id and a status that decides whether it can be used.
 */
using Fenratro.Data;

namespace Fenratro.UI
{
    /// <summary>
    /// 道具列表中的一項: 道具編號與它在此處能否使用.
    /// </summary>
    public class PropsInfo
    {
        public enum PropsConditionStatus
        {
            Normal,
            Available,
            AllPass,
            OK_Use,
            UnSatisfied,
            UseTimeFail_Unavailable,
            UseTimeFail_AllUnavailable,
        }

        public string Id;

        public PropsConditionStatus ConditionStatus = PropsConditionStatus.Normal;

        /// <summary>
        /// Looked up again on each access; null when the id matches no Props.
        /// </summary>
        public Props Item => Game.Data.Get<Props>(Id);

        /// <summary>
        /// Only UnSatisfied and the two UseTimeFail statuses block use; Normal, the default,
        /// passes.
        /// </summary>
        public bool IsConditionPass => ConditionStatus != PropsConditionStatus.UnSatisfied
            && ConditionStatus != PropsConditionStatus.UseTimeFail_Unavailable
            && ConditionStatus != PropsConditionStatus.UseTimeFail_AllUnavailable;

        public PropsInfo(string id)
        {
            Id = id;
        }
    }
}
