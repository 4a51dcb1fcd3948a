/*
 * Declares two character data shapes. The behaviour side holds scene placement, facing, talk,
 * animation, scheduler and click settings, plus three flow graphs for the interaction event and
 * the create and appear conditions. The exterior side holds name, portrait, description, gender,
 * size and model, and raises INotifyPropertyChanged so listeners can observe changes to it.
 */
using System.ComponentModel;
using Fenratro.Flow;

namespace Fenratro.Data
{
    public interface ICharacterBehaviourData
    {
        string Id { get; set; }
        UnityEngine.Vector3 Position { get; set; }
        UnityEngine.Vector3 Forward { get; set; }
        bool IsTurn { get; set; }
        string TalkId { get; set; }
        string Animation { get; set; }
        string SchedulerId { get; set; }
        ClickType ClickType { get; set; }
        string Remarks { get; set; }
        BaseFlowGraph InteractiveEvent { get; set; }
        BaseFlowGraph CreateCondition { get; set; }
        BaseFlowGraph AppearCondition { get; set; }

    }

    public interface ICharacterExteriorData : INotifyPropertyChanged
    {
        /// <summary>
        /// Id has only a getter here, unlike the settable Id on the behaviour data, so callers can
        /// read it but not reassign it through this interface.
        /// </summary>
        string Id { get; }
        string Remark { get; set; }
        string SurName { get; set; }
        string Name { get; set; }
        string Nickname { get; set; }
        string Protrait { get; set; }
        string Description { get; set; }
        Gender Gender { get; set; }
        Size Size { get; set; }
        string Model { get; set; }

    }
}
