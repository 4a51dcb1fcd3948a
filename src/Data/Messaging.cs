/*
 * Describes one message record: the exterior id of the character sending it, an editor remark, the
 * text, and a flow graph that decides when it appears. Each property setter stores the value and
 * raises a change notification only when the value differs. The private fields carry the same
 * FieldOrder numbers, and the condition field carries its converter as well, giving the column
 * layout 10, 15, 20, 30.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;

namespace Fenratro.Data
{
    public class Messaging : Item
    {
        /// <summary>
        /// 傳送訊息角色外觀編號
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("角色外觀編號(傳訊息的人)")]
        public string ExteriorId
        {
            get { return exteriorId; }
            set
            {
                if (string.Equals(exteriorId, value))
                {
                    return;
                }
                exteriorId = value;
                OnPropertyChanged("ExteriorId");
            }
        }

        /// <summary>
        /// 備註
        /// </summary>
        [FieldOrder(15)]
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
        /// 訊息
        /// </summary>
        [FieldOrder(20)]
        [DisplayName("訊息")]
        public string Message
        {
            get { return message; }
            set
            {
                if (string.Equals(message, value))
                {
                    return;
                }
                message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// 顯示條件
        /// </summary>
        [FieldOrder(30)]
        [DisplayName("出現條件")]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph AppearCondition
        {
            get { return appearCondition; }
            set
            {
                // Flow graphs compare by reference, so a separate but equal graph still counts as
                // a change.
                if (appearCondition == value)
                {
                    return;
                }
                appearCondition = value;
                OnPropertyChanged("AppearCondition");
            }
        }

        [FieldOrder(10)]
        private string exteriorId;
        
        /// <summary>
        /// Remark starts as an empty string, while the other text fields start as null.
        /// </summary>
        [FieldOrder(15)]
        private string remark = string.Empty;

        [FieldOrder(20)]
        private string message;

        /// <summary>
        /// The condition column is converted between its table text and a BaseFlowGraph by
        /// BaseFlowGraphConverter.
        /// </summary>
        [FieldOrder(30), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph appearCondition;
    }
}
