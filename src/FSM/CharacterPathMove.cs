/*
 * Moves a character's model along a path over a fixed duration for an NPC state machine. Execute
 * with arguments loads the nodes, either from a JSON path file or as a straight line to a target.
 * It then asks the machine to turn toward the path. When that turn completes, AfterTurnToPath
 * sends PATHMOVE, and Execute is re-entered with null arguments, which keeps the loaded path.
 * FixedUpdate then advances a 0-to-1 progress value, keeps the model on the terrain and facing
 * forward, and signals FINISHED and the caller's callback at the end.
 */
using System;
using System.IO;
using System.Text;
using Fenratro.Actor;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro;
using Fenratro.FSM.NPC;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.FSM
{
    public class CharacterPathMove
    {
        private Action onCompleted;
        private Vector3[] nodes;
        private float speed;
        /// <summary>
        /// This is the fraction of the path covered per second, equal to 1 / Duration. percent runs
        /// from 0 to 1.
        /// </summary>
        private float percentsPerSecond;
        private float percent;
        /// <summary>
        /// True while a turn toward the path has been requested and AfterTurnToPath has not yet
        /// run.
        /// </summary>
        private bool isTurnToPath;

        private GameStateMachine fsm;
        private GameObject go;
        private ActorController actorController;
        private TrunEventArgs trunEventargs;

        private const float rayCastDistance = 1f;

        private float time;
        private float duration = 0;


        /// <summary>
        /// Must be called before Execute. One TrunEventArgs is created here and reused for every
        /// turn request, with AfterTurnToPath as its completion callback.
        /// </summary>
        public void Initialization(GameStateMachine fsm, GameObject go, ActorController actorController) {
            this.fsm = fsm;
            this.go = go;
            this.actorController = actorController;
            trunEventargs = new TrunEventArgs();
            trunEventargs.OnCompleted = AfterTurnToPath;
        }

        /// <summary>
        /// Resets per-move state. duration and time are set again once nodes load.
        /// </summary>
        private void Initialization() {
            onCompleted = null;
            nodes = null;
            speed = 0;
            percentsPerSecond = 0;
            percent = 0;
            isTurnToPath = false;
        }

        public void Execute(MoveEventArgs args)
        {
            if (args != null)
            {
                Initialization();
                
                onCompleted = args.OnCompleted;
                percent = 0;
                // In Path mode the nodes come from a file. Otherwise the path is a two-node line
                // from the current local position to args.Position.
                nodes = args.Mode == MoveMode.Path ?
                    GetNodes(args.PathId)
                    : new Vector3[] { go.transform.localPosition, args.Position };

                if (nodes != null)
                {
                    float total_dis = iTween.PathLength(nodes);
                    // Example: a Duration of 2 with a path length of 10 gives 0.5 per second and a
                    // speed of 5, which ActorController.Speed receives. A Duration of 0 makes the
                    // rate infinite, so the first step clamps straight to the end.
                    percentsPerSecond = 1 / args.Duration;
                    duration = args.Duration;
                    speed = total_dis * percentsPerSecond;

                    // Requests a turn toward the first point before moving. If the look-ahead
                    // point equals the current position, no TURN is sent.
                    TurnToPath();
                    time = 0;
                }
            }
            else {
                // Null arguments mean re-entry. The path is kept, and a turn that is still pending
                // is requested again.
                if (isTurnToPath)
                {
                    TurnToPath();
                }
            }

            // With no nodes, for example when the path file is missing, the machine is told the
            // state finished.
            if (nodes == null)
            {
                Logger.Log(fsm.name + "沒有路徑移動點");
                fsm.SendEvent(GameStateMachine.FINISHED);
            }
        }


        public void FixedUpdate()
        {
            // At the end the model snaps to the exact final point on the terrain and its speed is
            // zeroed. FINISHED is sent, and then the caller's callback runs.
            if (percent >= 1)
            {
                Vector3 pos = iTween.PointOnPath(nodes, 1);
                pos = GameObjectOnTerrain.GetTerrainPoint(pos);
                go.transform.localPosition = pos;
                actorController.Speed = 0;
                fsm.SendEvent(GameStateMachine.FINISHED);
                onCompleted?.Invoke();
            }
            else
            {
                actorController.StopCustom();
                actorController.Speed = speed;
                // Inside FixedUpdate, Unity returns the fixed step for deltaTime. With a Duration
                // of 2 and a 0.02 s step, percent grows by 0.01 per call.
                float increment = percentsPerSecond * Time.deltaTime;

                time += Time.deltaTime;

                percent += increment;
                percent = Mathf.Clamp(percent, 0, 1);
                Vector3 nextPos = iTween.PointOnPath(nodes, percent);
                //重要: 對齊地形
                nextPos = GameObjectOnTerrain.GetTerrainPoint(nextPos);
                go.transform.localPosition = nextPos;

                // Looks 0.01 ahead along the path and faces that point at the model's own height,
                // so the model only yaws. Past 0.99 the facing is left unchanged.
                float nextPercent = percent + 0.01f;
                if (nextPercent <= 1) {
                    Vector3 nextPosF = iTween.PointOnPath(nodes, nextPercent);
                    // 讓第3個維度消除
                    go.transform.LookAt(new Vector3(nextPosF.x, go.transform.localPosition.y, nextPosF.z));
                }
            }
        }

        /// <summary>
        /// Loads the path file for the id through the resource loader and deserializes it with the
        /// short vector converter. Missing or empty data yields null.
        /// </summary>
        private Vector3[] GetNodes(string pathId) {
            byte[] data = Game.Resource.LoadBytes(string.Format("Config/MovePath/{0}.json", pathId));

            if (data == null || data.Length == 0)
            {
                Logger.Log("找不到 " + pathId + " 的MovePath!!");
                return null;
            }

            string json = Encoding.UTF8.GetString(data);
            MovePath movePath = JsonConvert.DeserializeObject<MovePath>(json, new ShortVector3JsonConverter());
            return movePath.Node.ToArray();
        }

        /// <summary>
        /// A nonzero difference between the point 0.01 ahead and the current position sends TURN
        /// with that direction and marks a turn as pending.
        /// </summary>
        private void TurnToPath() {
            Vector3 nextPos = iTween.PointOnPath(nodes, Mathf.Clamp(percent + 0.01f, 0, 1));

            Vector3 dir = nextPos - go.transform.localPosition;
            if (dir != Vector3.zero)
            {
                isTurnToPath = true;
                trunEventargs.Direction = dir;
                fsm.SendEvent(NPCStateMachine.TURN, trunEventargs);
            }
            else {
                isTurnToPath = false;
            }
        }

        /// <summary>
        /// Runs as the turn's completion callback. It clears the pending flag and sends PATHMOVE,
        /// so movement starts again.
        /// </summary>
        private void AfterTurnToPath() {
            isTurnToPath = false;
            fsm.SendEvent(NPCStateMachine.PATHMOVE);
        }
    }

    /// <summary>
    /// Mode chooses between a path file and a straight line to Position. Duration is the total time
    /// in seconds, and OnCompleted runs on arrival.
    /// </summary>
    public class MoveEventArgs : EventArgs
    {
        public MoveMode Mode { get; set; }
        public string PathId { get; set; }

        public Vector3 Position { get; set; }

        public float Duration { get; set; }

        public Action OnCompleted { get; set; }
    }
}
