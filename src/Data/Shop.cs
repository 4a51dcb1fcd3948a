/*
 * Defines shop stock records: each Shop names one props id, the round windows in which it is sold,
 * and a flow graph condition for selling it. ShopPeriod answers whether a given round falls inside
 * one window.
 */
using System.Collections.Generic;
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;

namespace Fenratro.Data
{
    public class ShopPeriod
    {
        ///<summary>   
        /// 開放回合   
        ///</summary>   
        [DisplayName("開放回合")]
        public int OpenRound;

        ///<summary>   
        /// 關閉回合   
        ///</summary>   
        [DisplayName("關閉回合")]
        public int CloseRound;

        /// <summary>
        /// Half-open window: with OpenRound 3 and CloseRound 6, rounds 3, 4 and 5 pass and round 6
        /// fails; when CloseRound is not above OpenRound, no round passes.
        /// </summary>
        public bool CheckInPeriod(int round)
        {
            if (round >= OpenRound && round < CloseRound)
            {
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// PropsId and ShopPeriods are plain public fields, so changing them raises no notification,
    /// unlike Remark and Condition.
    /// </summary>
    public class Shop : Item
    {
        /// <summary>
        /// 備註
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("備註")]
        public string Remark
        {
            get { return remark; }
            set
            {
                if (string.Equals(remark, value))
                {
                    return;
                }
                remark = value;
                OnPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 物品編號
        /// </summary>
        [FieldOrder(20)]
        [DisplayName("物品編號")]
        public string PropsId;
        
        /// <summary>
        /// 商店週期
        /// </summary>
        [FieldOrder(30)]
        [FieldConverter(typeof(ShopPeriodListConverter))]
        [DisplayName("商店週期")]
        public List<ShopPeriod> ShopPeriods;

        /// <summary>
        /// 販售條件
        /// </summary>
        [FieldOrder(40)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("販售條件")]
        public BaseFlowGraph Condition
        {
            get { return condition; }
            set
            {
                // Graphs compare by reference, so assigning a different graph object always
                // notifies.
                if (condition == value)
                {
                    return;
                }
                condition = value;
                OnPropertyChanged("Condition");
            }
        }

        [FieldOrder(10)]
        private string remark = string.Empty;

        /// <summary>
        /// The backing field repeats the property's order and converter so the column reads and
        /// writes the same way.
        /// </summary>
        [FieldOrder(40), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph condition;
    }
}
