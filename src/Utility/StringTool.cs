/*
 * Turns raw game text into display text. Replace first substitutes the player's names and
 * gender-specific appellations from the string table, but only when isInGame is set. It then turns
 * <br> into newlines and passes the text through ParseProps and ParseNurturance, which fills
 * numbered format slots from NutruanceAddInfo.
 */
using UnityEngine;
using Fenratro;
using Fenratro.Data;

using System;
using Fenratro.Data.Converter;
using System.Linq;
using Fenratro.UI;

namespace Fenratro.Utility
{
	public static class StringTool
	{
		public static string Replace(string text, bool isInGame = true)
		{
			// Name substitution runs before ParseNurturance because its string.Format would throw
			// FormatException on a leftover placeholder such as {name_1}.
			if(isInGame)
				text = ParseName(text);

			text = text.Replace("<br>", "\n");
			text = ParseProps(text);
			text = ParseNurturance(text);
			return text;
		}

		/// <summary>
		///解析食譜
		/// </summary>
		public static string ParseNurturance(string text)
		{
			// Each marker is stripped and the remaining text becomes the format string, so literal
			// braces must be doubled. For money, {0} is NutruanceAddInfo.Value.
			if (text.Contains("<nu_money>"))
			{
				text = text.Replace("<nu_money>", string.Empty);
				text = string.Format(text, NutruanceAddInfo.Value);
			}

			if (text.Contains("<nu_skill>"))
			{
				text = text.Replace("<nu_skill>", string.Empty);
				// NutruanceAddInfo.Name is the id looked up in game data; {0} gets that entry's
				// name and {1} the value, so "Learned {0} +{1}<nu_skill>" with a skill named Sword
				// and a value of 3 gives "Learned Sword +3".
				var skill = Game.Data.Get<Skill>(NutruanceAddInfo.Name);
				text = string.Format(text, skill.Name, NutruanceAddInfo.Value);
			}

			if (text.Contains("<nu_mantra>"))
			{
				text = text.Replace("<nu_mantra>", string.Empty);
				var mantra = Game.Data.Get<Mantra>(NutruanceAddInfo.Name);
				text = string.Format(text, mantra.Name, NutruanceAddInfo.Value);
			}

			return text;
		}

		public static string ParseName(string text)
		{
			// The player's exterior data supplies the surname for {name_1} and the given name for
			// {name_2}.
			CharacterExteriorData player = Game.GameData.Exterior[GameConfig.Player];
			text = text.Replace("{name_1}", player.SurName);
			text = text.Replace("{name_2}", player.Name);

			// Male players get the string-table ids ending in _1; every other gender gets those
			// ending in _2.
			if (player.Gender == Fenratro.Data.Gender.Male)
			{
				text = text.Replace("{friend_1}", GetStringTable("Appellation_Friend1_1"));
				text = text.Replace("{friend_2}", GetStringTable("Appellation_Friend2_1"));
				text = text.Replace("{friend_3}", GetStringTable("Appellation_Friend3_1"));
				text = text.Replace("{friend_4}", GetStringTable("Appellation_Friend4_1"));
				text = text.Replace("{friend_5}", GetStringTable("Appellation_Friend5_1"));

				text = text.Replace("{senior}", GetStringTable("Appellation_Senior1_1"));
				text = text.Replace("{junior}", GetStringTable("Appellation_Junior1_1"));

				text = text.Replace("{address_1}", GetStringTable("Appellation_Address1_1"));
				text = text.Replace("{address_2}", GetStringTable("Appellation_Address2_1"));
				text = text.Replace("{address_3}", GetStringTable("Appellation_Address3_1"));
				text = text.Replace("{address_4}", GetStringTable("Appellation_Address4_1"));
				text = text.Replace("{address_5}", GetStringTable("Appellation_Address5_1"));
			}
			else
			{
				text = text.Replace("{friend_1}", GetStringTable("Appellation_Friend1_2"));
				text = text.Replace("{friend_2}", GetStringTable("Appellation_Friend2_2"));
				text = text.Replace("{friend_3}", GetStringTable("Appellation_Friend3_2"));
				text = text.Replace("{friend_4}", GetStringTable("Appellation_Friend4_2"));
				text = text.Replace("{friend_5}", GetStringTable("Appellation_Friend5_2"));

				text = text.Replace("{senior}", GetStringTable("Appellation_Senior1_2"));
				text = text.Replace("{junior}", GetStringTable("Appellation_Junior1_2"));

				text = text.Replace("{address_1}", GetStringTable("Appellation_Address1_2"));
				text = text.Replace("{address_2}", GetStringTable("Appellation_Address2_2"));
				text = text.Replace("{address_3}", GetStringTable("Appellation_Address3_2"));
				text = text.Replace("{address_4}", GetStringTable("Appellation_Address4_2"));
				text = text.Replace("{address_5}", GetStringTable("Appellation_Address5_2"));
			}
			return text;
		}

		public static string GetStringTable(string id)
		{
			return Game.Data.Get<StringTable>(id).Text;
		}

		public static string ParseProps(string text)
		{
			return text;
		}
	}
}
