/*
 * Raises or lowers the game-wide fatigue value with the inherited calculation, then posts a prompt
 * whose wording grows with the size of the change.
 */
using UnityEngine;
using Fenratro.Utility;
using Fenratro.Data;
using Fenratro.UI;

namespace Fenratro.Flow
{
    [Description("獎勵/養成/疲勞度增減")]
    public class RewardEmotionAction : CalculatorAction
    {
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            // Emotion is replaced before the prompt check, so hiding the prompt never skips the
            // change.
            Game.GameData.Emotion = Execute(Game.GameData.Emotion);
            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }
            ShowMessage();
            return true;
        }
        public override string ToString()
        {
            // The method is shown by its enum display name rather than its raw identifier.
            string content = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
            return string.Format("疲勞度 : {0} {1} ", content, value);
        }
        protected void ShowMessage()
        {
            string messageText = "{0}";

            // Add and Sub each use three bands: 9 or less, 10 to 29, and 30 or more. Adding 15
            // shows the middle "up" text, and subtracting 40 shows the strongest "down" text. Any
            // other method leaves messageText as the literal "{0}", which is posted unformatted.
            switch (this.method)
            {
                case Method.Add:
                    if (value <= 9)
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70101_EmotionUp").Text;
                    }
                    else if (10 <= value && value <= 29)
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70102_EmotionUpUp").Text;
                    }
                    else
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70103_EmotionUpUpUp").Text;
                    }
                    break;
                case Method.Sub:
                    if (value <= 9)
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70201_EmotionDown").Text;
                    }
                    else if (10 <= value && value <= 29)
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70202_EmotionDownDown").Text;
                    }
                    else
                    {
                        messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward70203_EmotionDownDownDown").Text;
                    }
                    break;
            }
            Game.UI.AddMessage(messageText, UIPromptMessage.PromptType.Normal);
        }
    }
}
