/*
 * Holds FileHelpers field converters that turn single table cells into game values and back. Most
 * composite types share one text scheme: a single item is comma-separated, and a list wraps each
 * item in parentheses, as in "(a,b)(c,d)". List readers strip the outer parentheses, replace ")("
 * with "*", split on it, and hand each piece to a shared single-item converter. Several readers
 * map empty text or "0" to a default or null value. Other converters delegate to Json.NET, to enum
 * parsing, or to OutputNodeConvert for node graphs, whose writers emit "0" when a graph should not
 * be stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using FileHelpers;
using Fenratro.Flow;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.IO;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// Reads one effect as comma-separated text whose first token names a TEnum member. The whole
    /// token array, first token included, goes to the shared factory's Create.
    /// </summary>
    public class CustomEffectConverter<TEnum,TClass> : ConverterBase where TClass : ICustomEffect<TEnum>,new()
    {

        /// <summary>
        /// One factory per TEnum/TClass pairing, shared by every converter of that pairing and used
        /// only for Create.
        /// </summary>
        private static ICustomEffect<TEnum> factory = new TClass();


        public override object StringToField(string from)
        {
            // Empty text or a lone "0" means no effect, so null is returned instead of parsing.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0")
                return null;
            else
            {
                var strs = from.Split(',');
                return this.CreateCustomEffect(strs);
            }

        }
        public override string FieldToString(object from)
        {
            // Writing relies on TClass.ToText, so text round-trips only as far as ToText matches
            // what Create accepts.
            return from == null ? string.Empty : ((TClass)from).ToText();
        }

        public object CreateCustomEffect(string[] from)
        {
            try
            {
                // Enum.Parse accepts a member name or its numeric value, so a first token of "2"
                // resolves to the member with value 2. An unknown name, an empty array or a
                // throwing Create all land in the catch and give null.
                var e = (TEnum)Enum.Parse(typeof(TEnum), from[0].Trim());
                return factory.Create(e, from);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Parses "(e1)(e2)" into a List&lt;TClass&gt;. Entries the single-item converter turns into
    /// null are dropped, so a malformed entry shrinks the list instead of failing the whole cell.
    /// </summary>
    public class CustomEffectListConverter<TEnum, TClass> : ConverterBase where TClass : ICustomEffect<TEnum>, new()
    {
        private static CustomEffectConverter<TEnum, TClass> converter = new CustomEffectConverter<TEnum, TClass>();
        public override object StringToField(string from)
        {
            List<TClass> list = new List<TClass>();
            // Text shorter than two characters cannot hold the surrounding parentheses, so an
            // empty list is returned.
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            // Example: "(A,1)(B,2)" loses its first and last characters to give "A,1)(B,2", then
            // becomes "A,1*B,2", which splits into "A,1" and "B,2".
            string inner = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] slist = inner.Split('*');
            foreach (string entry in slist)
            {

                var effect = (TClass)converter.StringToField(entry);
				if(effect!=null)
					list.Add(effect);
            }

            return list;
        }
        public override string FieldToString(object from)
        {
            List<TClass> list = from as List<TClass>;
            string target = string.Empty;
            if (list == null) return target;
            if (list.Count == 0) return target;

            // Items are concatenated with no parentheses added here, so the parentheses the reader
            // strips must come from each item's ToText.
            foreach (TClass cs in list)
            {
                target += converter.FieldToString(cs);
            }

            return target;

        }
    }

    /// <summary>
    /// Stores a cell as JSON with Json.NET default settings. Reading deserializes into T; writing
    /// serializes the runtime object.
    /// </summary>
    public class JsonConverter<T> : ConverterBase
    {
        public override object StringToField(string from)
        {
            Type type = typeof(T);

            return JsonConvert.DeserializeObject(from, type);
        }
        public override string FieldToString(object from)
        {
            Type type = typeof(T);

            return JsonConvert.SerializeObject(from);
        }
    }

    /// <summary>
    /// Same JSON round-trip, but with a settings object built from TSetting once per converter
    /// instance, so its settings apply in both directions.
    /// </summary>
    public class JsonConverter<T,TSetting>:ConverterBase where TSetting : JsonSerializerSettings,new()
    {
        private JsonSerializerSettings setting;
		public JsonConverter()
        {
            setting = new TSetting();
        }

        public override object StringToField(string from)
        {
            Type type = typeof(T);

            return JsonConvert.DeserializeObject<T>(from, setting);
        }
        public override string FieldToString(object from)
        {
            Type type = typeof(T);

            return JsonConvert.SerializeObject(from, setting);
        }
    }

    /// <summary>
    /// Reads and writes a Vector3 as three comma-separated numbers.
    /// </summary>
    public class Vector3Converter : ConverterBase
    {
        public override object StringToField(string from)
        {
            // Empty text or "0" reads as Vector3.zero.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0")
                return Vector3.zero;
            else
            {
                var strs = from.Split(',');
                return StringToField(strs);
            }

        }
        public override string FieldToString(object from)
        {
            var vector3 = (Vector3)from;
            // Each component is written with three decimals in invariant culture, so (1, 2.5,
            // -0.25) writes "1.000, 2.500, -0.250". The spaces after the commas are trimmed away
            // again on reading.
            var x = string.Format(CultureInfo.InvariantCulture, "{0:0.000}", vector3.x);
            var y = string.Format(CultureInfo.InvariantCulture, "{0:0.000}", vector3.y);
            var z = string.Format(CultureInfo.InvariantCulture, "{0:0.000}", vector3.z);
            return x + ", " + y + ", " + z;
        }


        /// <summary>
        /// Reads three consecutive tokens starting at index. Fewer tokens or a non-number logs a
        /// warning with the joined tokens and yields Vector3.zero instead of throwing.
        /// </summary>
        public object StringToField(string[] from, int index = 0)
        {
            try
            {
                float x = float.Parse(from[index].Trim(), CultureInfo.InvariantCulture);
                float y = float.Parse(from[index + 1].Trim(), CultureInfo.InvariantCulture);
                float z = float.Parse(from[index + 2].Trim(), CultureInfo.InvariantCulture);
                return new Vector3(x, y, z);
            }
            catch (Exception e)
            {
                Debug.LogWarning(string.Join(",", from) + " : " + e.Message);
                return Vector3.zero;
            }
        }

    }
    public class Vector3ListConverter : ConverterBase
    {
        private static Vector3Converter converter = new Vector3Converter();
        public override object StringToField(string from)
        {
            List<Vector3> list = new List<Vector3>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            string inner = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] slist = inner.Split('*');
            foreach (string entry in slist)
            {

                // Each entry goes through the single-vector reader, so a bad entry becomes
                // Vector3.zero and stays in the list, unlike the effect list, which drops
                // failures.
                var vector3 = (Vector3)converter.StringToField(entry);
                list.Add(vector3);
            }

            return list;
        }
        public override string FieldToString(object from)
        {
            List<Vector3> list = from as List<Vector3>;
            string target = string.Empty;
            if (list == null) return target;
            foreach (Vector3 v in list)
            {
                // Each vector is wrapped in parentheses, giving "(1.000, 2.000, 3.000)(0.000,
                // 0.000, 0.000)", the form StringToField splits apart.
                target += "(" + converter.FieldToString(v) + ")";
            }

            return target;

        }
    }

    public class StringListConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            List<string> list = new List<string>();
            // Splits on commas and trims each piece, so "a, b ,c" gives a, b and c. Empty text
            // gives a list holding one empty string.
            string[] strs = from.Split(',');
            list.AddRange(strs);
            for (int i = 0; i < list.Count; i++)
                list[i] = list[i].Trim();
            return list;
        }
        public override string FieldToString(object from)
        {
            string target = string.Empty;
            if (from == null) return target;
            List<string> list = from as List<string>;
            if (list.Count == 0) return target;
            // A single item is returned as is. Otherwise items are joined with commas, with no
            // spaces added, and the trailing comma is removed.
            if (list.Count == 1) return list[0];

            foreach (string s in list)
            {
                target = target + s + ",";
            }
            target = target.Substring(0, target.Length - 1);
            return target;

        }

    }

    public class CharacterSkillConverter : ConverterBase
    {
        /// <summary>
        /// The column is written as its integer value by EnumConverter and read back through
        /// Enum.Parse, which accepts that number.
        /// </summary>
        EnumConverter<SkillColumn> converter = new EnumConverter<SkillColumn>();
        public override object StringToField(string from)
        {
            // Empty text or "0" gives a default-constructed skill rather than null.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0")
                return new CharacterSkill();
            else
            {
                var strs = from.Split(',');
                return StringToField(strs);
            }

        }
        public override string FieldToString(object from)
        {
            CharacterSkill skill = (CharacterSkill)from;
            // The output order (column, id, level) matches the token order the array reader
            // expects.
            return string.Format("{0},{1},{2}", converter.FieldToString(skill.Column), skill.Id, skill.Level);
        }
        public object StringToField(string[] from, int index = 0)
        {
            CharacterSkill skill = new CharacterSkill();
            // Fields are assigned in order, so if a later token is missing or not an integer, the
            // skill is still returned with the fields set before the failure.
            try
            {
                skill.Column = (SkillColumn)converter.StringToField(from[index].Trim());
                skill.Id = from[index + 1].Trim();
                skill.Level = int.Parse(from[index + 2].Trim());
                return skill;
            }
            catch (Exception)
            {
                return skill;
            }
        }
    }
    /// <summary>
    /// Same parenthesized list scheme as the other lists. Every entry becomes a CharacterSkill,
    /// possibly a default one, so the list length equals the number of entries.
    /// </summary>
    public class CharacterSkillListConverter : ConverterBase
    {
        private static CharacterSkillConverter converter = new CharacterSkillConverter();
        public override object StringToField(string from)
        {
            List<CharacterSkill> list = new List<CharacterSkill>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            string inner = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] slist = inner.Split('*');
            foreach (string entry in slist)
            {

                var skill = (CharacterSkill)converter.StringToField(entry);
                list.Add(skill);
            }

            return list;
        }
        public override string FieldToString(object from)
        {
            // A null value is treated as an empty list, which writes as empty text.
            List<CharacterSkill> list = from == null ? new List<CharacterSkill>() : from as List<CharacterSkill>;
            string target = string.Empty;
            foreach (CharacterSkill cs in list)
            {
                target += "(" + converter.FieldToString(cs) + ")";
            }

            target = target.Substring(0, target.Length);

            return target;

        }
    }

    public class CharacterMantraConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            if (string.IsNullOrEmpty(from) || from.Trim() == "0")
                return new CharacterMantra();
            else
            {
                var strs = from.Split(',');
                return StringToField(strs);
            }

        }
        public override string FieldToString(object from)
        {
            CharacterMantra mantra = (CharacterMantra)from;
            // The bool is written through string.Format as "True" or "False", which bool.Parse
            // reads back regardless of case.
            return string.Format("{0},{1},{2}", mantra.Id, mantra.Level, mantra.IsWork);
        }
        public object StringToField(string[] from, int index = 0)
        {
            CharacterMantra mantra = new CharacterMantra();
            // As with skills, a parse failure returns the mantra with whatever fields were
            // assigned before it.
            try
            {
                mantra.Id = from[index].Trim();
                mantra.Level = int.Parse(from[index + 1].Trim());
                mantra.IsWork = bool.Parse(from[index + 2].Trim());
                return mantra;
            }
            catch (Exception)
            {
                return mantra;
            }
        }
    }
    public class CharacterMantraListConverter : ConverterBase
    {
        private static CharacterMantraConverter converter = new CharacterMantraConverter();
        public override object StringToField(string from)
        {
            List<CharacterMantra> list = new List<CharacterMantra>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            string inner = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] slist = inner.Split('*');
            foreach (string entry in slist)
            {

                var mantra = (CharacterMantra)converter.StringToField(entry);
                list.Add(mantra);
            }

            return list;
        }
        /// <summary>
        /// Null writes as empty text; each mantra is wrapped in parentheses like the skill list.
        /// </summary>
        public override string FieldToString(object from)
        {
            List<CharacterMantra> list = from == null ? new List<CharacterMantra>() : from as List<CharacterMantra>;
            string target = string.Empty;
            foreach (CharacterMantra cs in list)
            {
                target += "(" + converter.FieldToString(cs) + ")";
            }

            target = target.Substring(0, target.Length);

            return target;

        }
    }

    /// <summary>
    /// Reads "(type,a,b)(type,a,b)", where type is the integer value of NurturanceRewardType, and
    /// builds each entry through NurturanceReward.Get.
    /// </summary>
    public class NurturanceRewardConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            List<NurturanceReward> result = new List<NurturanceReward>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return result;
            string inner = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] slist = inner.Split('*');
            foreach (string entry in slist)
            {
                // Nothing catches here: an entry with fewer than three values or a non-numeric
                // value throws out of the whole cell.
                string[] values = entry.Split(',');
                NurturanceRewardType first = (NurturanceRewardType)Convert.ToInt32(values[0]);
                int second = Convert.ToInt32(values[1]);
                int third = Convert.ToInt32(values[2]);
                result.Add(NurturanceReward.Get(first, second, third));
            }

            return result;
        }
        public override string FieldToString(object from)
        {
            List<NurturanceReward> list = from == null ? new List<NurturanceReward>() : from as List<NurturanceReward>;
            string target = string.Empty;
            foreach (var nr in list)
            {
                // Entries come straight from ToText with nothing added between them.
                target += nr.ToText();
            }

            return target;

        }
    }

    public class EnumConverter<TEnum> : ConverterBase
    {
        public override object StringToField(string from)
        {
            // Accepts a member name or a numeric string. An unknown value throws, since nothing
            // here catches it.
            return (TEnum)Enum.Parse(typeof(TEnum), from);
        }

        public override string FieldToString(object from)
        {
            // Boxed enums and ints are written as their integer value, so a member with value 3
            // writes "3". Any other object writes empty text.
            if (from is TEnum || from is int)
                return ((int)from).ToString();
            else
                return "";
        }
    }
    public class EnumListConverter<TEnum> : ConverterBase
    {
        private static EnumConverter<TEnum> converter = new EnumConverter<TEnum>();
        public override object StringToField(string from)
        {
            List<TEnum> result = new List<TEnum>();
            // Comma-separated values, each parsed by the shared EnumConverter, so "1,3" yields the
            // members with values 1 and 3. An empty token throws from Enum.Parse.
            string[] sList = from.Split(',');
            for (int i = 0; i < sList.Length; ++i)
            {
                var enumitem = converter.StringToField(sList[i]);
                result.Add((TEnum)enumitem);
            }

            return result;
        }
        public override string FieldToString(object from)
        {
            List<TEnum> list = from as List<TEnum>;
            string target = "";
            if (list == null)
                return "";
            if (list.Count <= 0)
                return "";
            for (int i = 0; i < list.Count; ++i)
            {
                TEnum enumitem = list[i];
                var str = converter.FieldToString(list[i]);
                target += (str + ",");
            }
            // Drops the trailing comma, so "1,3," becomes "1,3".
            target = target.Substring(0, target.Length - 1);
            return target;
        }
    }

    public class ColorConverter : ConverterBase
    {
        /// <summary>
        /// Multiplying a byte by this scale gives a channel value from 0 to 1; 255 gives about 1.0.
        /// </summary>
        private const float byteScale = 0.003921569f;
        public override object StringToField(string from)
        {
            // Only "#RRGGBBAA" text, nine characters in all, is parsed; anything else reads as
            // white.
            if (from.Length == 9 && from[0] == '#')
            {
                // The eight hex digits become one int with red in the top byte. Each (byte) cast
                // takes the lowest byte before the shift moves the next channel down. Example:
                // "#FF800040" gives alpha 0x40, blue 0x00, green 0x80 and red 0xFF.
                int integer = int.Parse(from.Substring(1, 8), NumberStyles.HexNumber);
                Color color = Color.white;
                color.a = byteScale * (byte)integer;
                integer >>= 8;
                color.b = byteScale * (byte)integer;
                integer >>= 8;
                color.g = byteScale * (byte)integer;
                integer >>= 8;
                color.r = byteScale * (byte)integer;
                return color;
            }
            else
            {
                return Color.white;
            }
        }

        public override string FieldToString(object from)
        {
            Color color = (Color)from;
            // Each channel is scaled back to 0..255, truncated by the byte cast and packed
            // red-high. X8 prints all 32 bits in hex, even when a red byte of 128 or more makes
            // the int negative.
            int integer = ((byte)(color.r * 255) << 24) +
                ((byte)(color.g * 255) << 16) +
                ((byte)(color.b * 255) << 8) +
                (byte)(color.a * 255);
            return "#" + integer.ToString("X8");
        }
    }

    /// <summary>
    /// Base for dictionary cells of the form "(key,value)(key,value)"; subclasses decide how key
    /// and value text are parsed.
    /// </summary>
    public abstract class DictionaryConverter<T1, T2> : ConverterBase
    {
        protected abstract T1 KeyParse(string str);

        protected abstract T2 ValueParse(string str);

        /// <summary>
        /// Writes each pair as the key followed by the value's public property values read by
        /// reflection, as in "(A,1,x)". StringToField reads only the key and the first value token
        /// from such entries.
        /// </summary>
        public string TestFieldToString(object from)
        {
            string target = string.Empty;
            if (from == null) return target;
            Dictionary<T1, T2> dict = from as Dictionary<T1, T2>;
            if (dict.Count == 0) return target;

            foreach (var pair in dict)
            {
                target += "(" + pair.Key;

                var properties = pair.Value.GetType().GetProperties();
                for(int i =0;i<properties.Length;i++)
                {
                    var property = properties[i];
                    target = target + "," + property.GetValue(pair.Value, null);
                }
                target += ")";
            }

            return target;
        }
        public override object StringToField(string from)
        {
            var dict = new Dictionary<T1, T2>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return dict;
            string cellData = from.Substring(1, from.Length - 2);
            cellData = cellData.Replace(")(", "*");
            string[] stringPair = cellData.Split('*');
            foreach (string pair in stringPair)
            {
                // Only the first two comma tokens are used, so a value containing a comma is cut
                // at it. A duplicate key makes Dictionary.Add throw.
                string[] parts = pair.Split(',');
                string keyStr = parts[0].Trim();
                string valueStr = parts[1].Trim();
                dict.Add(KeyParse(keyStr), ValueParse(valueStr));
            }

            return dict;
        }

        public override string FieldToString(object from)
        {
            string target = string.Empty;
            if (from == null) return target;
            Dictionary<T1, T2> dict = from as Dictionary<T1, T2>;
            if (dict.Count == 0) return target;


            // Each pair appends "key,value)(" after an opening "(", and the final "(" is cut off.
            // One pair A=3 gives "(A,3)(" and then "(A,3)". Keys and values are written with
            // ToString.
            target += "(";
            foreach(var pair in dict)
            {
                target = target + pair.Key + "," + pair.Value + ")(";
            }
            target = target.Substring(0, target.Length - 1);

            return target;
        }

        protected TEnum EnumCoverter<TEnum>(string from)
        {
            return (TEnum)Enum.Parse(typeof(TEnum), from);
        }

        /// <summary>
        /// Unparsable text logs a message and yields 0 instead of throwing.
        /// </summary>
        protected int IntCoverter(string from)
        {
            int result = 0;
            try
            {
                result = Int32.Parse(from);
            }
            catch (Exception)
            {
                Debug.Log(from + "解析錯誤, 不是整數");
            }

            return result;
        }
    }

    public class EnumDictionaryConverter<T1, T2> :DictionaryConverter<T1,T2>
    {
        public override object StringToField(string from)
        {
            var dict = base.StringToField(from) as Dictionary<T1, T2>;
            // After the base parse, each member of T1 missing from the cell is added with
            // default(T2), so every enum member ends up with a key.
            foreach (T1 enumerator in Enum.GetValues(typeof(T1)))
            {
                if (!dict.ContainsKey(enumerator))
                {
                    dict.Add(enumerator, default(T2));
                }
            }

            return dict;
        }
        protected override T1 KeyParse(string str)
        {
            return EnumCoverter<T1>(str);
        }

        /// <summary>
        /// At this level the value text is ignored and default(T2) is stored; subclasses override
        /// this to keep values.
        /// </summary>
        protected override T2 ValueParse(string str)
        {
            return default(T2);
        }
    }

    public class EnumIntDictionaryConverter<T> : EnumDictionaryConverter<T, int>
    {
        /// <summary>
        /// Non-integer text becomes 0 through IntCoverter.
        /// </summary>
        protected override int ValueParse(string str)
        {
            return IntCoverter(str);
        }
    }

    public class EnumStringDictionaryConverter<T> : EnumDictionaryConverter<T, string>
    {
        /// <summary>
        /// Keeps the trimmed value text unchanged.
        /// </summary>
        protected override string ValueParse(string str)
        {
            return str;
        }
    }

    /// <summary>
    /// Writes a formula as its Expression text and reads any text, including empty text, into a new
    /// Formula.
    /// </summary>
    public class FormulaConverter : ConverterBase
    {
        public override string FieldToString(object from)
        {
            return from == null ? string.Empty : (from as Formula).Expression;
        }

        public override object StringToField(string from)
        {
            return new Formula(from);
        }
    }

    /// <summary>
    /// Stores a node-graph cell as the serialized form of the graph's output node, with "0"
    /// standing for no graph.
    /// </summary>
    public abstract class NodeGraphConverter<T> : ConverterBase where T : INodeGraph,new()
    {
        private const string EmptyString = "0";

        protected abstract bool CheckOutput(IOutput output);

        public override object StringToField(string from)
        {
            // Only the exact text "0" counts as empty here; anything else, including empty text,
            // goes to OutputNodeConvert.
            if (from == EmptyString) return null;
 
            OutputNode outputNode = OutputNodeConvert.Deserialize(from);
            // The deserialized node becomes the new graph's Output. A node that is not an IOutput
            // leaves Output null.
            return new T()
            {
                Output = outputNode as IOutput
            };
        }

        public override string FieldToString(object from)
        {
            // A null graph, a graph without output, and an output the subclass rejects all write
            // "0", so such a graph reads back as null.
            if (from == null) return EmptyString;

            INodeGraph graph = from as INodeGraph;
            if (graph.Output == null) return EmptyString;

            if (CheckOutput(graph.Output))
            {
                return OutputNodeConvert.Serialize(graph.Output);
            }
            else
            {
                return EmptyString;
            }
        }
    }

    public class BaseFlowGraphConverter : NodeGraphConverter<BaseFlowGraph>
    {
        /// <summary>
        /// Rejects a LogicalNode with no inputs and a MultiAction with no actions; any other output
        /// type is accepted.
        /// </summary>
        protected override bool CheckOutput(IOutput output)
        {
            LogicalNode node;
            MultiAction multiAction;
            if ((node = output as LogicalNode) != null)
            {
                if (node.inputListNode == null || node.inputListNode.Count == 0)
                {
                    return false;
                }
            }
            else if ((multiAction = output as MultiAction) != null)
            {
                if (multiAction.actionListNode == null || multiAction.actionListNode.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class BattleBehaviourConverter : NodeGraphConverter<Flow.Battle.BattleBehaviourGraph>
    {

        /// <summary>
        /// Rejects an EventCollectionNode with no children; any other output is accepted.
        /// </summary>
        protected override bool CheckOutput(IOutput output)
        {
            Flow.Battle.EventCollectionNode node;
            if ((node = output as Flow.Battle.EventCollectionNode) != null)
            {
                if (node.child == null || node.child.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class BufferBehaviourConverter : NodeGraphConverter<Flow.Battle.BufferBehaviourGraph>
    {

        /// <summary>
        /// Same rule as the battle converter, applied to BufferEventCollectionNode.
        /// </summary>
        protected override bool CheckOutput(IOutput output)
        {
            Flow.Battle.BufferEventCollectionNode node;
            if ((node = output as Flow.Battle.BufferEventCollectionNode) != null)
            {
                if (node.child == null || node.child.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class CellDataConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            return JsonConvert.DeserializeObject<List<CellData>>(from);
        }
        /// <summary>
        /// A value that is not a List&lt;CellData&gt; reaches the serializer as null.
        /// </summary>
        public override string FieldToString(object from)
        {
            List<CellData> cells = from as List<CellData>;
            return JsonConvert.SerializeObject(cells);
        }
    }
}
