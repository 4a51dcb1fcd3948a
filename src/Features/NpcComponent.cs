/*
 * An NPC's scene object together with its NPC data and the behaviour it follows.
 */
using Fenratro.Data;
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.Features
{
    public class NpcComponent : TargetComponent
    {
        public Npc Npc { get; private set; }

        public CharacterBehaviourData Behaviour { get; private set; }

        public NpcComponent(GameObject model, Npc npc, CharacterBehaviourData behaviour) : base(model)
        {
            Npc = npc;
            Behaviour = behaviour;
            InteractiveInfo = new InteractiveInfo { ClickType = behaviour.ClickType, Remarks = behaviour.Remarks };
        }
    }
}
