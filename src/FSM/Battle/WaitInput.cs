/*
 * Idle battle state where the player looks over the field. Selecting a cell shows that unit's
 * info. A left click on an own unit that has not ended sends FINISHED, a left click on an opposing
 * unit marks its move range, and a right click opens the unit's status. Submit and Cancel keys
 * reuse these handlers on the selected cell.
 */
using System;
using UnityEngine;
using Fenratro.Battle;
using Fenratro.Utility;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using BehaviourMachine;
using Fenratro.Data;
using Fenratro;
using Fenratro.UI;
using Fenratro.Controller;

namespace Fenratro.FSM.Battle
{
public class WaitInput : InputState
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // When entered with a unit still selected, the selection and a left click are replayed, so
        // an own unit that has not ended sends FINISHED again at once.
        if (SelectedUnit != null)
        {
            OnCellSelected(SelectedUnit.Cell);
            OnCellClicked(SelectedUnit.Cell, PointerEventData.InputButton.Left);
        }
    }
    /// <summary>
    /// Cells marked by ShowMoveRange; they are unmarked and cleared on the next selection.
    /// </summary>
    List<WuxiaCell> move_range;
    public override void OnCellSelected(WuxiaCell cell)
    {
        base.OnCellSelected(cell);

        // Marks from an earlier move range are cleared before every new selection, even one on an
        // empty cell.
        if (move_range != null)
        {
            move_range.ForEach((c)=>c.UnMark());
            move_range.Clear();
        }
           
        if (cell.Unit == null) return;
        fsm.UI.UpdateUnitInfo(cell.Unit);
    }

    public override void OnCellDeselected(WuxiaCell cell)
    {
        base.OnCellDeselected(cell);
        fsm.UI.CloseUnitInfo();
    }

    public override void OnKeyDown(Key key)
    {
        base.OnKeyDown(key);
        switch (key)
        {
            case Key.Submit:
                OnCellClicked(SelectedCell, PointerEventData.InputButton.Left);
                break;
            case Key.Cancel:
                OnCellClicked(SelectedCell, PointerEventData.InputButton.Right);
                // Cancel on an empty cell opens the settings screen; on a unit it opens that
                // unit's status through the right-click path.
                if (SelectedCell.Unit == null)Game.UI.Open<UISetting>();
                break;
        }

    }

    public void ShowMoveRange()
    {
        // Uses the unit's Move property rather than its remaining movements and does not add the
        // unit's own cell.
        move_range =fsm.BattleManager.GetCellRange(SelectedUnit.Cell.Coord, SelectedUnit.faction, SelectedUnit[BattleProperty.Move], false);
        foreach (var c in move_range)
        {
            c.Mark(CellMarkType.WalkRange);
        }
    }

    public override void OnCellClicked(WuxiaCell cell, PointerEventData.InputButton btn)
    {
        // Clicks on empty cells are ignored and leave SelectedUnit unchanged.
        if (cell.Unit == null) return;
        SelectedUnit = cell.Unit;
        switch (btn)
        {
            case PointerEventData.InputButton.Left:
                // An own unit that has already ended matches neither branch, so the click does
                // nothing.
                if (SelectedUnit.faction == fsm.CurrentFaction &&!SelectedUnit.IsEndUnit)
                {
                    SendEvent("FINISHED");
                    
                }
                else if(SelectedUnit.faction != fsm.CurrentFaction)
                        ShowMoveRange();
                break;
            case PointerEventData.InputButton.Right:
                fsm.UI.OpenBattleStatus(SelectedUnit);
                break;
       }
    }

    public class NextArgs : EventArgs
    {
        
        
    }
}
}
