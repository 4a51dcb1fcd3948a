/*
 * Walks the attacker to the event's target point at a temporarily raised speed and returns only
 * after the walk ends. The path is limited to cells within the skill's MaxRange. The original
 * movement speed is restored after arrival and the point's mark is cleared.
 */
using Fenratro.Hexagon;
using Fenratro.Resource;
using Fenratro.Utility;
using Fenratro.Data;
using System.Threading.Tasks;
using Artemis.Manager;
using UnityEngine;

namespace Fenratro.Battle
{
    public class MoveProcessStrategy : BattleProcessStrategy
    {
        #region Lifecycle
        const float moveUnitPerSecond = 0.2f;
       
        public MoveProcessStrategy(WuxiaBattleManager controller, IDataProvider data, IResourceProvider resource) : base(controller, data, resource)
        {
        }
       
        public override async Task Process(BattleEventArgs arg)
        {
            //忽略碰撞前顯示走到哪
            var args = arg as AttackEventArgs;
            var speed = args.Attacker.MovementSpeed;
            // The original speed is saved so it can be restored after arrival.
            args.Attacker.MovementSpeed = 100;
           
            //走到目標單位1格內
            var cellRange = manager.GetCellRange(args.Attacker.Cell.Coord, args.Attacker.faction, args.Skill.Item.MaxRange, false);
            var walkPath = manager.GetWalkPath(args.Attacker.Cell, args.Point, cellRange,Faction.None);

            args.Attacker.Move(args.Point, walkPath);
            
            //走到戰鬥站位
            while (args.Attacker.IsMoving)
            {
                await 0;
            }

            args.Point.UnMark();
            args.Attacker.MovementSpeed = speed;

            await 0;
        }        
        #endregion
    }
}
