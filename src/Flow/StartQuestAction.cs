/*
 * Three quest nodes that pass their values straight to the game data. One starts a quest by id,
 * one advances to the next quest or ends the current one, and one records an evaluation point
 * under an evaluation id.
 */
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Components;
using Fenratro.UI;
using Fenratro.Events;
namespace Fenratro.Flow
{
/// <summary> 動作/任務/開始任務 </summary>
[Description("動作/任務/開始任務")]
[MenuOrder(2140)]
public class StartQuestAction : GameAction {
    [InputField("任務編號", true)]
    public string id;

    public override bool GetValue() {

        // Each returns false in edit mode and true otherwise; what an unknown id does is left to
        // the quest data.
        if (!Application.isPlaying)
            return false;
        
        Game.GameData.Quest.Start(id);
        
        return true;
    }

    public override string ToString() {
        return $"開始任務, 任務編號: {id}";
    }
}

[MenuOrder(2141)]
[Description("動作/任務/接下一個任務 or 結束任務")]
public class NextOrEndQuestAction : GameAction {

    
    public override bool GetValue() {

        if (!Application.isPlaying)
            return false;
        
        Game.GameData.Quest.NextOrEnd();
        
        return true;
    }

    public override string ToString() {
        return "接下一個任務 or 結束任務";
    }
}

[MenuOrder(2142)]
[Description("動作/任務/給定評價")]
public class SetEvaluationAction : GameAction {

    [InputField("評價編號", false)]
    public string id;
    [InputField("評價點", false)]
    public EvaluationPoint evaluationPoint;

    public override bool GetValue() {

        if (!Application.isPlaying)
            return false;
        
        // The id and point are passed as set in the editor, with no empty-id check.
        Game.GameData.Evaluation.SetEvaluatuin(id, evaluationPoint);
        
        return true;
    }    
}
}
