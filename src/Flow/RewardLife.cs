/*
 * Livelihood reward nodes that each take a comma-separated id list: recipes for alchemy,
 * blueprints for forging, and books. Each GetValue splits the list and hands the whole array to
 * the matching manager. Then, unless IsShowMessage is false, ShowMessage splits the same string
 * again and posts one prompt per id, in list order.
 */
using System;
using UnityEngine;
using Fenratro.UI;

namespace Fenratro.Flow
{

    [Description("獎勵/生計/學習煉藥")]
    public class LearnRefiningAction : GameAction
    {
        [InputField("Refining編號(複數,號分隔)", false)]
        public string id;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            // Each id is trimmed, so "a, b" yields "a" and "b". An empty string yields a single empty id.
            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());
            Game.GameData.Alchemy.Learn(ids);

            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage();

            return true;
        }
        /// <summary>
        /// Recipe prompts name the product, not the recipe: each Alchemy record's PropsId is looked
        /// up in Props, and that item's Name fills the text.
        /// </summary>
        protected void ShowMessage()
        {
            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());
            for (int i = 0; i < ids.Length; i++)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward60101_GetNewPrescription").Text;
                string pid = Game.Data.Get<Fenratro.Data.Alchemy>(ids[i]).PropsId;
                string content = Game.Data.Get<Fenratro.Data.Props>(pid).Name;
                string txt=string.Format(messageText, content);
                Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);
            }
        }

    }
    [Description("獎勵/生計/開啟鍛造")]
    public class LearnForgeAction : GameAction
    {
        [InputField("Forge編號(複數,號分隔)", false)]
        public string id;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());
            Game.GameData.Forge.Open(ids);
            
            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage();

            return true;
        }

        /// <summary>
        /// Blueprint prompts take the same route, from the Forge record's PropsId to the Props
        /// name.
        /// </summary>
        protected void ShowMessage()
        {
            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());
            for (int i = 0; i < ids.Length; i++)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<Fenratro.Data.StringTable>("Reward60201_GetNewBlueprint").Text;
                string pid = Game.Data.Get<Fenratro.Data.Forge>(ids[i]).PropsId;
                string content = Game.Data.Get<Fenratro.Data.Props>(pid).Name;
                string txt = string.Format(messageText, content);
                Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);
            }
        }

        
    }
    [Description("獎勵/生計/取得書籍")]
    public class LearnReadingAction : GameAction
    {
        [InputField("book編號(複數,號分隔)", false)]
        public string id;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());
            // GetBook receives the full array, including any empty entries the split produced.
            Game.GameData.ReadBookManager.GetBook(ids);

            if (Graph != null)
            {
                bool isShowMessage = (bool)Graph?.GetVariable("IsShowMessage");
                if (isShowMessage == false)
                    return true;
            }

            ShowMessage();

            return true;
        }
        /// <summary>
        /// Books are named directly from the Book record, with no Props lookup.
        /// </summary>
        protected void ShowMessage()
        {
            string[] ids = Array.ConvertAll(id.Split(','), x => x.Trim());

            for (int i = 0; i < ids.Length; i++)
            {
                string messageText = "{0}";
                messageText= Game.Data.Get<Fenratro.Data.StringTable>("Reward60301_GetNewBook").Text;
                string content = Game.Data.Get<Fenratro.Data.Book>(ids[i]).Name;
                string txt = string.Format(messageText, content);
                Game.UI.AddMessage(txt, UIPromptMessage.PromptType.Normal);
            }
        }
    }
}
