/*
 * Holds the Npc shown by a character panel. SetModel replaces the model and then passes the new
 * Npc to the UpdateView subscriber, if one is set.
 */
using Fenratro.Data;
using System;
using Fenratro;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 場景_值_角色面板
    /// </summary>
    public class CtrlGreeting : NotifyPropertyChangedController<Npc>
    {
        public Action<Npc> UpdateView;
        public CtrlGreeting(Npc model) : base(model, null) { }

        public void SetModel(Npc npc)
        {
            Model = npc;
            UpdateView?.Invoke(npc);
        }

        public void UpdateItem(GameObject go, int index)
        {
            if (Model == null)
            {

            }
        }
    }
}
