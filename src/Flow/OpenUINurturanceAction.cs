/*
 * Runnable flow node that opens the nurturance UI, resets its orders and stays running until that
 * UI hides.
 */
using Newtonsoft.Json;
using Fenratro.Flow;
using Fenratro.FSM.Main;
using UnityEngine;
using Fenratro.UI;


namespace Fenratro.Flow
{
    /// <summary>
    /// 開啟養成介面
    /// </summary>
    [DescriptionAttribute("動作/開啟養成介面")]
    [MenuOrderAttribute(2030)]
    public class OpenUINurturanceAction : RunnableAction
    {
        [JsonIgnore]
        private UINurturance uiNurturance;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            uiNurturance = Game.UI.Open<UINurturance>();
            uiNurturance.ResetNurturanceOrder(true);
            // The UI's hide callback is this node's OnComplete, so hiding the nurturance UI is
            // what finishes the node. Stop hides the UI from the flow side.
            uiNurturance.OnUIHide = OnComplete;
            return true;
        }

        public override void Start()
        {
            if (GetValue() == false)
            {
                OnComplete();
            }
        }

        public override void Stop()
        {
            Game.UI.Hide<UINurturance>();
        }

        public override void Resume()
        {

        }
        
        public override void Pause()
        {
        }

        public override string ToString()
        {
            return "開啟養成";
        }
        
    }
}
