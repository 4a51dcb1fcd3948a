/*
 * Reads the named flag's int from Game.GameData.Flag and compares it with the inherited value and
 * operator.
 */
using Fenratro.Utility;

namespace Fenratro.Flow
{
    [Description("條件/檢查旗標"), MenuOrder(1040)]
    public class CheckFlag : Comparator
    {

        [InputField("旗標名稱(限定英文.數字)", true)]
        public string flagName;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }
            int target = Game.GameData.Flag[flagName];
            return Execute(target);
        }

        public override string ToString()
        {
            // Unlike the base text, this one names the flag and shows NULL when no name is set.
            var op = EnumDisplayName.GetEnumDisplayName(typeof(Operator), this.op.ToString());
            return "檢查旗標 : " + (flagName ?? "NULL") + " " + op + " " + value;
        }
    }
}
