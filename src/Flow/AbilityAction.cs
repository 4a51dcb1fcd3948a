/*
 * Empty base that groups skill-related actions under GameAction.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;
using Fenratro.Data;

namespace Fenratro.Flow
{
    public abstract class AbilityAction : GameAction
    {
    }
}
