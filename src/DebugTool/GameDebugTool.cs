/*
 * Static debug drawing helpers for circles, text, cube caps and lines; every body is empty, so
 * calls draw nothing.
 */
using UnityEngine;

namespace Fenratro.DebugTool
{
    public class GameDebugTool
    {
        public static void DrawCircle(Vector3 origin, Vector3 normal, float radius, Color col)
        {
        }

        public static void DrawText(string text, Vector3 origin, float adj)
        {

        }

        public static void DrawCubeCap(Vector3 origin, Quaternion rot, float size)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color col)
        {
        }
    }
}
