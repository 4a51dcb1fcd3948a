/*
 * Logs the node's time, Message and the current Unity frame count when it fires. It is key 1 in
 * the track converter map.
 */
using UnityEngine;

namespace Fenratro.Animation
{
    public class DebugEventNode : AnimatorEventNode
    {
        public string Message { get; set; }

        public override void Execute(GameObject go)
        {
            Logger.Log(time + " : " +  Message + ", " + Time.frameCount);
        }
    }
}
