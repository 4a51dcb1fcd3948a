/*
 * An event cube's scene object together with the cube's definition.
 */
using Fenratro.Data;
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.Features
{
    public class EventCubeComponent : TargetComponent
    {
        public EventCube EventCube { get; private set; }

        public EventCubeComponent(GameObject model, EventCube eventCube) : base(model)
        {
            EventCube = eventCube;
            InteractiveInfo = new InteractiveInfo { ClickType = eventCube.ClickType, Remarks = eventCube.Remarks };
        }
    }
}
