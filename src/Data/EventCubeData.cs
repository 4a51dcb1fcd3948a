/*
 * Snapshot of an EventCube's position and rotation for saving. The Id is copied from the cube but
 * carries JsonIgnore and IgnoreMember, so neither serializer writes it.
 */
using Fenratro.Data.Converter;
using MessagePack;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Data
{
    public class EventCubeData
    {
        private Vector3 rotation;

        public EventCubeData() { }

        public EventCubeData(EventCube item)
        {
            Id = item.Id;
            Position = item.Position;
            Rotation = item.Rotation;
        }

        [IgnoreMember]
        [JsonIgnore]
        public string Id { get; set; }

        public Vector3 Position { get; set; }

        public Vector3 Rotation
        {
            get => rotation;
            set
            {
                if (rotation == value) return;
                rotation = value;
            }
        }
    }
}
