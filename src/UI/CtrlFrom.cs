/*
 * Gives UI controllers shared shortcuts to the global services on Game, so subclasses can write
 * Data, GameData or UI instead of the full path. It also builds the text that says which
 * characters may use a prop and under what condition.
 */
using Fenratro.Components;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Features;
using Fenratro.Resource;
using Fenratro.Utility;
using Fenratro.Manager;


namespace Fenratro.UI
{
    /// <summary>
    /// 這裡是簡寫調用的函式庫，要用們只要打call Ａ就好
    /// </summary>
    public abstract class CtrlFrom
    {
        /// <summary>
        /// Each accessor reads Game again on every call, so a service replaced on Game is picked up
        /// at once.
        /// </summary>
        internal IResourceProvider Resource => Game.Resource;
        internal InputManager Input => Game.Input;
        internal GameData GameData => Game.GameData;
        internal IDataProvider Data => Game.Data;
        internal IEntityManager EntityManager => Game.EntityManager;
        internal UIManager UI => Game.UI;
        internal MusicPlayer MusicPlayer => Game.MusicPlayer;
        internal Inventory Inventory => Game.GameData.Inventory;
        internal Platform.IPlatform Platform => Game.Platform;
        internal RoundManager RoundManager => Game.GameData.Round;

        protected string ReplaceString(string str)
        {
            // Replace(true) runs only when the text holds a brace, so plain text comes back
            // unchanged.
            if (str.Contains("{") || str.Contains("}"))
                return str.Replace(true);

            return str;
        }

        protected string GetPropsConditionDescripition(Props prop)
        {
            string Description = "";
            // With no CanUseID entries the name header is skipped and only the condition text, if
            // any, is built.
            if (prop.CanUseID != null && prop.CanUseID.Count != 0)
            {
                Description = Data.Get<StringTable>("SecondaryInterface0502").Text;
                for (int i = 0; i < prop.CanUseID.Count; i++)
                {
                    string id = prop.CanUseID[i];
                    bool isOpen = true;
                    // An id missing from Community counts as open, so its name is listed.
                    if (GameData.Community.ContainsKey(id))
                    {
                        isOpen = GameData.Community[id].isOpen;
                    }
                    if (isOpen)
                    {
                        // Names are joined with "、". For ids A and B, both open, the text is the
                        // header, then "A、B、", and the last separator is then cut.
                        CharacterExteriorData person = GameData.Exterior[id];
                        string person_name = person.SurName + person.Name;
                        Description += person_name + "、";
                    }
                }
                if (Description.EndsWith("、"))
                    Description = Description.Substring(0, Description.Length - 1);
            }
            // The condition goes on a new line. If no names were built, the result starts with
            // that newline.
            if (!prop.ConditionDescription.IsNullOrEmpty())
            {
                Description += "\n" + ReplaceString(prop.ConditionDescription);
            }
            return Description;
        }
    }
}
