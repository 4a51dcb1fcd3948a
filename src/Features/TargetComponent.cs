/*
 * The scene object of an entity the player can target: its model plus what the target prompt
 * shows for it (click type and remarks).
 */
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.Features
{
    public abstract class TargetComponent : ObjectComponent
    {
        public InteractiveInfo InteractiveInfo { get; protected set; }

        protected TargetComponent(GameObject model) : base(model)
        {
        }
    }
}
