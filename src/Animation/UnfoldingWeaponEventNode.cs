/*
 * Sends an event that opens or closes the weapon on the animated object, as IsOpen says.
 */
using Fenratro.Events;
using Fenratro.Flow;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("開關武器")]
    public class UnfoldingWeaponEventNode : AnimatorEventNode
    {
        [InputField("開關")]
        public bool IsOpen = false;

        public override void Execute()
        {
            // Without a parent this only runs the base behaviour and sends no event.
            base.Execute();
        }

        public override void Execute(GameObject parent)
        {

            // Null or destroyed objects are skipped.
            if (!parent)
                return;

            base.Execute(parent);
            var e = new UnfoldingWeaponEventArgs()
            {
                Source = parent,
                IsOpen = IsOpen
            };
            Game.Event.Send(e);
        }
    }
}
