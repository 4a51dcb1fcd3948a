/*
 * Plain data component with current position and forward plus recorded copies, which the
 * constructor sets to the same starting values; BillboardSystem reads Position.
 */
using Artemis;
using Artemis.Interface;
using UnityEngine;

namespace Fenratro.Features
{
    public class TransformComponent : IComponent
    {
        public Vector3 Position { get; set; }

        public Vector3 Forward { get; set; }

        public Vector3 RecordPosition { get; set; }

        public Vector3 RecordForward { get; set; }

        public TransformComponent(Vector3 position, Vector3 forward)
        {
            RecordPosition = Position = position;
            RecordForward = Forward = forward;
        }

    }
}
