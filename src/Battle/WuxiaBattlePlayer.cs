/*
 * Keeps one empty child GameObject per faction found among the battle's units, named after that
 * faction. Initialized builds the set from the unit generator. CreatePlayer rebuilds it from
 * scratch, while RefreshPlayer only adds factions not yet present.
 */
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Battle
{
    public class WuxiaBattlePlayer : WuxiaBattleBase 
    {
        public List<GameObject> Players { get; private set; } = new List<GameObject>();

        public int NumberOfPlayers => Players.Count;

        public override void Initialized(WuxiaBattleManager manager)
        {
            base.Initialized(manager);
            CreatePlayer(manager.UnitGenerator.WuxiaUnits);
        }

        /// <summary>
        /// Uses DestroyImmediate so the old objects are gone before new ones with the same names
        /// are created, rather than lingering until the end of the frame.
        /// </summary>
        public void CreatePlayer(List<WuxiaUnit> list)
        {
            if (Players == null)
            {
                Players = new List<GameObject>();
            }

            for (int i = 0; i < Players.Count; i++)
            {
                DestroyImmediate(Players[i], false);
            }
            Players.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                var unit = list[i];
                CheckAndCreatePlayer(unit.faction.ToString());
            }     
        }

        /// <summary>
        /// Matches existing children by name, so each faction gets at most one object.
        /// </summary>
        private void CheckAndCreatePlayer(string name)
        {
            bool isCreate = true;
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].name == name)
                {
                    isCreate = false;
                    break;
                }
            }
            if (isCreate)
            {
                GameObject player = new GameObject(name);
                player.transform.SetParent(transform, false);
                Players.Add(player);
            }
        }

        /// <summary>
        /// Event handler whose sender must be a WuxiaBattleUnit; it adds objects for new factions
        /// and never removes any.
        /// </summary>
        public void RefreshPlayer(object sender, EventArgs e)
        {
            WuxiaBattleUnit unit = sender as WuxiaBattleUnit;
            for (int i = 0; i < unit.WuxiaUnits.Count; i++)
            {
                WuxiaUnit wuxiaUnit = unit.WuxiaUnits[i];
                CheckAndCreatePlayer(wuxiaUnit.faction.ToString());
            }
        }
    }
}
