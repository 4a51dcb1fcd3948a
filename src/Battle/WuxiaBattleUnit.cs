/*
 * Keeps the battle's roster of units: live units, exited units, dead units, and one list per
 * faction. Units are created from a prefab, put on a grid cell, and raised through UnitAdd. On
 * removal they leave the live list for the dead or exited list, free their cell, and raise
 * UnitRemove. Initialized must run before any other call, because it sets up the per-faction
 * lists.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Battle
{

    public class WuxiaBattleUnit : WuxiaBattleBase
    {
        public List<WuxiaUnit> WuxiaUnits = new List<WuxiaUnit>();
        public List<WuxiaUnit> ExitUnits = new List<WuxiaUnit>();
        public List<WuxiaUnit> DeadUnits = new List<WuxiaUnit>();

        public event Action<WuxiaUnit> UnitAdd;
        public event Action<WuxiaUnit> UnitRemove;
        public event Action<WuxiaUnit> UpdateUnit;
        /// <summary>
        /// OnRefreshPlayer fires after each create and after each remove request.
        /// </summary>
        public EventHandler OnRefreshPlayer;

        public GameObject UnitPrefab;


        private EnumArray<Faction,List<WuxiaUnit>> dict = new EnumArray<Faction, List<WuxiaUnit>>();

        public WuxiaUnit this[string id]
        {
            // Returns the first unit whose UnitID matches, or null if none does.
            get => WuxiaUnits.Find((u)=>u.UnitID.Equals(id));
        }

        public List<WuxiaUnit> this[Faction party]
        {
            get => dict[party];
        }

        /// <summary>
        /// Counts the factions that hold at least one unit. With one player unit and two enemy
        /// units the result is 2.
        /// </summary>
        public int NumberOfFaction
        {
            get 
            {
                var count = 0;
                foreach (var item in dict)
                {
                    if (item.Value.Count > 0)
                        count++;
                }
                return count;
            }
        }

        public override void Initialized(WuxiaBattleManager manager)
        {
            base.Initialized(manager);
            clear_all();
            foreach(Faction faction in Enum.GetValues(typeof(Faction)))
            {
                dict.Add(faction, new List<WuxiaUnit>());
            }
        }

        /// <summary>
        /// The unit and its cell point at each other, and the unit is added to both the live list
        /// and its faction's list. OnRefreshPlayer fires before UnitAdd.
        /// </summary>
        public WuxiaUnit CreateUnit(string unitid, Faction faction, int tileNumber, bool isParty)
        {
            
            WuxiaUnit unit = create_unit(unitid, isParty);

            
            WuxiaCell cell = manager.GridGenerator[tileNumber];

            

            unit.faction = faction;
            unit.Cell = cell;
            // The unit is placed on the terrain surface at the cell's position, not at the raw
            // cell position.
            unit.transform.position = GameObjectOnTerrain.GetTerrainPoint(cell.transform.position);
            
            cell.Unit = unit;
            WuxiaUnits.Add(unit);
            dict[faction].Add(unit);
            OnRefreshPlayer?.Invoke(this, new EventArgs());

            UnitAdd?.Invoke(unit);
            Logger.Log(unitid + " add !!");
            return unit;
        }

        public void RemoveUnit(string unitid, bool isDead)
        {
            WuxiaUnit unit = this[unitid];
            // An unknown ID changes nothing, but the refresh event still fires.
            if (unit != null)
                OnUnitDestory(unit, isDead);
            OnRefreshPlayer?.Invoke(this, new EventArgs());
        }

        private WuxiaUnit create_unit(string id, bool isParty)
        {
            GameObject obj = Extensions.Instantiate(UnitPrefab);
            var unit = obj.GetComponent<WuxiaUnit>();

            obj.transform.parent = this.transform;

            // For the player ID, the same string serves as unit, character info and exterior ID.
            // Other IDs look up an Npc record for the second and third.
            var (uid, characterInfoID, exteriorID) = (id, id, id);
            if (id != GameConfig.Player)
            {
                var npc = Game.Data.Get<Npc>(id);
                (characterInfoID, exteriorID )=( npc.CharacterInfoId, npc.ExteriorId);
            }

            unit.Initialize(uid, characterInfoID, exteriorID, manager, isParty);
            return unit;
        }

        /// <summary>
        /// 角色改變陣營
        /// </summary>
        /// <param name="unitId">角色ID</param>
        /// <param name="faction">改變陣營</param>
        public void UnitChnageFaction(string unitId, Faction faction)
        {
            WuxiaUnit unit = this[unitId];

            if (unit != null)
            {

                // The unit moves from its old faction list to the new one, so it is in exactly one
                // faction list. UpdateUnit is then raised, and OnTurnStart runs for the unit.
                this[unit.faction].Remove(unit);
                unit.faction = faction;
                this[faction].Add(unit);
                
                UpdateUnit.Invoke(unit);

                unit.OnTurnStart();
            }
        }

        private void clear_all()
        {
            WuxiaUnits.Clear();
            ExitUnits.Clear();
            DeadUnits.Clear();
        }

        #region event handling

        public void SetCreateList()
        {

        }

        public void OnUnittUpdate(WuxiaUnit unit)
        {
            this.UpdateUnit?.Invoke(unit);
        }

        /// <summary>
        /// Both paths clear the cell's unit reference and take the unit off the live list. Only an
        /// exit also deactivates the game object. UnitRemove fires in both cases.
        /// </summary>
        public void OnUnitDestory(WuxiaUnit unit, bool isDead)
        {

            if (isDead)
            {
                OnUnitDead(unit);
                unit.Cell.Unit = null;
            }
            else
            {
                unit.Cell.Unit = null;
                OnUnitExit(unit);
            }

            UnitRemove?.Invoke(unit);
        }

        public void OnUnitDead(WuxiaUnit unit)
        {
            WuxiaUnits.Remove(unit);
            // The Contains check keeps the dead and exited lists free of duplicates when a removal
            // is reported more than once.
            if (!DeadUnits.Contains(unit))
                DeadUnits.Add(unit);
        }

        public void OnUnitExit(WuxiaUnit unit)
        {
            WuxiaUnits.Remove(unit);
            unit.gameObject.SetActive(false);
            if (!ExitUnits.Contains(unit))
                ExitUnits.Add(unit);
        }

        public void OnUnitAttack()
        {

        }

        public void OnUnitDefence()
        {
        }
        #endregion
    }
}
