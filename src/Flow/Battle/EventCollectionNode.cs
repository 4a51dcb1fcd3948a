/*
 * Collection node that evaluates each child in order and ignores their statuses. It reports
 * Success when done, and also when there are no children.
 */
using System;
using Fenratro.Data;
using Fenratro.Flow.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("內部使用/事件動作集合")]
    public class EventCollectionNode : CollectionNode<BattleNode>
    {        
        public override Status GetValue()
        {
            if (child == null || child.Count == 0) return Status.Success;           

            // An exception from any child skips the remaining children; it is logged and turned
            // into Error.
            try
            {                
                for (int i = 0; i < child.Count; i++)
                {
                    child[i].GetValue(); // do not check status
                }
            }
            catch (Exception err)
            {
                Logger.Log(err);
                return Status.Error;
            }
            return Status.Success;
        }
    }
}
