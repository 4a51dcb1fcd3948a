/*
 * Defines the table rows for a battle area: the grid map, the battle schedule, a drop list, the
 * opening music, a remark, and the movies to play after a win or a loss. It also defines small
 * records for dropped items and for characters that join during a battle. Each BattleArea property
 * raises a change notification only when its value actually differs. AddDropProps pays the drop
 * list out into the game's money and inventory.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Fenratro.Resource;

namespace Fenratro.Data
{
    /// <summary>
    /// One character entering a battle: the turn it joins on, its character id, the grid tile where
    /// it appears and its faction.
    /// </summary>
    public class BattleJoinCharacterNode
    {
        [DisplayName("加入回合")]
        public int Turn;

        [DisplayName("角色ID")]
        public int CharID;

        [DisplayName("出生點(格子編號)")]
        public int Tile;

        [DisplayName("陣營")]
        public int Faction;
    }

    public class BattleDropProp
    {
        [DisplayName("編號")]
        public string Id;

        [DisplayName("數量")]
        public int Amount;

        /// <summary>
        /// Renders the drop as "(Id,Amount)", for example "(A,3)".
        /// </summary>
        public string ToText()
        {
            return string.Format("({0},{1})", Id, Amount);
        }
    }
    /// <summary>
    /// Both the private fields and the public properties carry FieldOrder values, with the same
    /// number for each field and its property; DropProps is parsed through
    /// BattleDropPropListConverter.
    /// </summary>
    public class BattleArea : Item, IAfterItemParse
    {
        [FieldOrder(10)]
        private string _battleMap;
        [FieldOrder(20)]
        private string _scheduleID;
        [FieldConverter(typeof(BattleDropPropListConverter)), FieldOrder(25)]
        private List<BattleDropProp> _dropProps;
        /// <summary>
        /// Initial music value, kept when nothing else is assigned.
        /// </summary>
        [FieldOrder(30)]
        private string musicName = "In_battle_01.wav";
        [FieldOrder(40)]
        private string _remark;
        [FieldOrder(50)]
        private string _afterWinMovie;
        [FieldOrder(60)]
        private string _afterLoseMovie;

        [DisplayName("戰鬥網格編號")]
        [FieldOrder(10)]
        public string BattleMap
        {
            get => _battleMap;
            set
            {
                if (!string.Equals(_battleMap, value))
                {
                    _battleMap = value;
                    OnPropertyChanged(nameof(BattleMap));
                }
            }
        }

        [DisplayName("使用的戰鬥排程編號")]
        [FieldOrder(20)]
        public string ScheduleID
        {
            get => _scheduleID;
            set
            {
                if (!string.Equals(_scheduleID, value))
                {
                    _scheduleID = value;
                    OnPropertyChanged(nameof(ScheduleID));
                }
            }
        }

        [DisplayName("戰鬥掉落物 (編號 : 道具編號, 除了錢用特殊字串表示)")]
        [FieldConverter(typeof(BattleDropPropListConverter))]
        [FieldOrder(25)]
        public List<BattleDropProp> DropProps
        {
            get => _dropProps;
            set
            {
                // Compared by reference, so editing the current list in place raises no
                // notification; only assigning a different list does.
                if (_dropProps != value)
                {
                    _dropProps = value;
                    OnPropertyChanged(nameof(DropProps));
                }
            }
        }

        [DisplayName("一開始戰鬥音樂(預設有值)")]
        [FieldOrder(30)]
        public string MusicName
        {
            get => musicName;
            set
            {
                if (!string.Equals(musicName, value))
                {
                    musicName = value;
                    OnPropertyChanged(nameof(MusicName));
                }
            }
        }

        [FieldOrder(40)]
        [DisplayName("備註說明")]
        public string Remark
        {
            get => _remark;
            set
            {
                if (!string.Equals(_remark, value))
                {
                    _remark = value;
                    OnPropertyChanged(nameof(Remark));
                }
            }
        }

        [DisplayName("戰鬥結束後【獲勝】MOVIE(不填不進)")]
        [FieldOrder(50)]
        public string AfterWinMovie
        {
            get => _afterWinMovie;
            set
            {
                if (!string.Equals(_afterWinMovie, value))
                {
                    _afterWinMovie = value;
                    OnPropertyChanged(nameof(AfterWinMovie));
                }
            }
        }

        [DisplayName("戰鬥結束後【失敗】MOVIE(不填不進)")]
        [FieldOrder(60)]
        public string AfterLoseMovie
        {
            get => _afterLoseMovie;
            set
            {
                if (!string.Equals(_afterLoseMovie, value))
                {
                    _afterLoseMovie = value;
                    OnPropertyChanged(nameof(AfterLoseMovie));
                }
            }
        }

        public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
        }

        /// <summary>
        /// Pays out the drops only while the Unity application is playing. An entry whose Id is
        /// "Money" adds twice its Amount to Game.GameData.Money, so 50 adds 100; every other Id is
        /// added to the inventory with its amount.
        /// </summary>
        public void AddDropProps()
        {
            if (UnityEngine.Application.isPlaying && DropProps != null)
            {
                for (int i = 0; i < DropProps.Count; i++)
                {
                    var dropProp = DropProps[i];
                    if (dropProp.Id == "Money")
                        Game.GameData.Money += dropProp.Amount * 2;
                    else
                        Game.GameData.Inventory.Add(dropProp.Id, dropProp.Amount, true);
                }
            }
        }
    }
}
