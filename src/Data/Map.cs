/*
 * Describes one map as a tab-delimited FileHelpers record: its name, scene and place ids, the
 * player's default position and rotation, the music to play, and the furthest battle distance. The
 * two Vector3 fields go to and from text through Vector3Converter, while the rest use FileHelpers'
 * default parsing. Every setter returns early on an equal value; otherwise it stores the value and
 * raises OnPropertyChanged with the property name.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using System;
using System.ComponentModel;
using System.Diagnostics;
using UnityEngine;

namespace Fenratro.Data
{
    [DelimitedRecord("\t")]
    public class Map : Item
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(10)]
        string name;

        [FieldOrder(10)]
        [DisplayName("名稱")]
        public string Name
        {
            get => name;
            set
            {
                // Ordinal comparison makes null and empty distinct, so clearing a name from null
                // to empty still notifies.
                if(string.Equals(name,value,StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(20)]
        string scenes;

        [FieldOrder(20)]
        [DisplayName("場景編號")]
        public string Scenes
        {
            get => scenes;
            set
            {
                // Scene and place ids are kept as text, so "01" and "1" count as different values.
                if (string.Equals(scenes, value, StringComparison.Ordinal)) return;
                scenes = value;
                OnPropertyChanged("Scenes");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(30)]
        string place;

        [FieldOrder(30)]
        [DisplayName("場所編號")]
        public string Place
        {
            get => place;
            set
            {
                if (string.Equals(place, value, StringComparison.Ordinal)) return;
                place = value;
                OnPropertyChanged("Place");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(40), FieldConverter(typeof(Fenratro.Data.Converter.Vector3Converter))]
        Vector3 defaultPosition;

        [FieldOrder(40)]
        [FieldConverter(typeof(Fenratro.Data.Converter.Vector3Converter))]
        [DisplayName("預設位置(玩家)")]
        public Vector3 DefaultPosition
        {
            get => defaultPosition;
            set
            {
                // UnityEngine's Vector3 == treats vectors as equal when they differ only by a tiny
                // amount, so a nearly identical position is ignored without notifying.
                if (defaultPosition == value) return;
                defaultPosition = value;
                OnPropertyChanged("DefaultPosition");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(50), FieldConverter(typeof(Fenratro.Data.Converter.Vector3Converter))]
        Vector3 defaultRotation;

        [FieldOrder(50)]
        [FieldConverter(typeof(Fenratro.Data.Converter.Vector3Converter))]
        [DisplayName("預設旋轉值(玩家)")]
        public Vector3 DefaultRotation
        {
            get => defaultRotation;
            set
            {
                // Rotation is stored as a plain Vector3 through the same converter, and the same
                // approximate equality check applies.
                if (defaultRotation == value) return;
                defaultRotation = value;
                OnPropertyChanged("DefaultRotation");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(60)]
        string music;

        [FieldOrder(60)]
        [DisplayName("播放的音樂")]
        public string Music
        {
            get => music;
            set
            {
                if (string.Equals(music, value, StringComparison.Ordinal)) return;
                music = value;
                OnPropertyChanged("Music");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(70)]
        float battleDis;

        [FieldOrder(70)]
        [DisplayName("戰鬥最遠距離")]
        public float BattleDis
        {
            get => battleDis;
            set
            {
                // Unlike the vectors, the float distance is compared exactly, so any change,
                // however small, raises a notification.
                if (battleDis == value) return;
                battleDis = value;
                OnPropertyChanged("BattleDis");
            }
        }
    }
}
