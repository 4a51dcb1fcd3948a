/*
 * Metadata record written ahead of the game data in a binary save; it has no MessagePack
 * attributes, so the contractless resolver serializes it by its public properties.
 */
using MessagePack;
using System;
using UnityEngine;

namespace Fenratro.Data
{
    public class PathOfWuxiaSaveHeader
    {
        public string Name { get; set; } = string.Empty;

        public string QuestName { get; set; } = string.Empty;

        public int Year { get; set; }

        public int Month { get; set; }

        public int RoundOfMonth { get; set; }

        public int CurrentTime { get; set; }

        public DateTime SaveTime { get; set; }

        public TimeSpan TotalTime { get; set; }

        public Vector2 ScreenShotSize { get; set; } = Vector2.zero;

        public byte[] ScreenShotData { get; set; } = null;

        /// <summary>
        /// False unless set; the binary SaveFile sets it true.
        /// </summary>
        public bool HasData { get; set; } = false;

        public string GameVersion { get; set; } = "1.036041001";
    }
}
