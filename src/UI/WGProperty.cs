/*
 * Fills a title and value row for one battle or character property. The title comes from the
 * string table key "Property_" plus the enum name. HP-type values are shown as "current/other",
 * where the other number belongs to the enum member declared right after the property, so the enum
 * declaration order matters.
 */
using Fenratro.Battle;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class WGProperty : WGTitleValue
    {
        private const string propertyFormat = "Property_{0}";
        private const string elementFormat = "Element_{0}";

        public void SetProperty(BattleProperty prop, WuxiaUnit unit)
        {
            string key = string.Format(propertyFormat, prop.ToString());
            string text = string.Empty;
            // If the title lookup throws, "Title" is shown instead. The element lookup below and
            // the character overload have no such fallback.
            try
            {
                text = Game.Data.Get<StringTable>(key).Text;
            }
            catch
            {
                text = "Title";
            }
            SetTitle(text);

            if (prop == BattleProperty.HP)
            {
                SetValue(unit[prop].ToString() + "/" + unit[prop + 1].ToString());
            }
            else if (prop == BattleProperty.Element)
            {
                // The unit's element number is cast to Element and its name is looked up under
                // "Element_" plus the element name.
                var element = (Element)unit.Element;
                var element_name_key = string.Format(elementFormat, element);
                var element_name = Game.Data.Get<StringTable>(element_name_key).Text;
                SetValue(element_name);
            }
            else
            {
                SetValue(unit[prop].ToString());
            }
        }

        public void SetProperty(CharacterProperty prop, CharacterInfoData info)
        {
            var key = string.Format(propertyFormat, prop.ToString());
            var text = Game.Data.Get<StringTable>(key).Text;
            SetTitle(text);
            if (prop == CharacterProperty.HP || prop == CharacterProperty.MP)
            {
                // MP is paired with its next member in the same way as HP.
                SetValue(info.Property[prop].Value.ToString() + "/" + info.Property[prop + 1].Value.ToString());
            }
            else
            {
                SetValue(info.Property[prop].Value.ToString());
            }
        }
    }
}
