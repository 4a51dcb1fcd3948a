/*
 * Static integer ids named after the main machine's loading, battle, cinematic and UI events and
 * their end events, held on a blackboard subclass.
 */
using BehaviourMachine;
using UnityEngine;
using UnityEngine.Events;
using Fenratro.FSM;
using Fenratro.UI;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Resource;
using Ninject;
using Fenratro.Manager;

namespace Fenratro.FSM.Main
{
    public class MainStateMachineBlackboard : Blackboard
    {
        public static readonly int LOADING = 707031117;

        public static readonly int BATTLE = 151702105;
        public static readonly int CINEMATIC = 880649788;

        public static readonly int BATTLE_END = 1798207262;
        public static readonly int CINEMATIC_END = 2062559123; //播cinematic 播太快 然後sortoutnpc的處理 不會更新到還在上一次的狀態

        public static readonly int UI = 159331143;
        public static readonly int UI_END = 1318136918;

    }
}
