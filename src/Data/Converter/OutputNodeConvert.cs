/*
 * Converts node graphs to and from the compact text format that ActionListener parses. Serialize
 * writes an object as braces holding, for OutputNode types, a quoted type-name header, then each
 * serializable member's value in GetSerializableMembers order. Member names are not written, so
 * the reader must assign values by position. Deserialize lexes and parses the text with the
 * ANTLR-generated ActionLexer and ActionParser, then walks the tree with ActionListener to rebuild
 * the node.
 */
using Antlr4.Runtime.Tree;
using Antlr4.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using UnityEngine;
using Fenratro.Flow;
using Fenratro.Flow.Battle;
using System.Collections;
using Fenratro.Utility;
using Newtonsoft.Json;
namespace Fenratro.Data.Converter
{



    public class OutputNodeConvert
    {

        /// <summary>
        /// The shared mapping used by the overloads that take no mapping.
        /// </summary>
        private static readonly Dictionary<int, System.Type> mapping = new Dictionary<int, System.Type>();

        public static string Serialize(object obj) => Serialize(obj, mapping);

        public static string Serialize(object obj, Dictionary<int, System.Type> mapping)
        {
            if (obj == null)
            {
                // A null object is written as the bare word Null.
                return "Null";
            }

            Dictionary<Type, int> indexByType = mapping.ToDictionary(item => item.Value, item => item.Key);

            var type = obj.GetType();

            var memberInfos = Helper.GetSerializableMembers(type);
            var result = "{ ";
            var isOutputNode = typeof(OutputNode).IsAssignableFrom(obj.GetType());
            if (isOutputNode)
            {
                if (indexByType.ContainsKey(type))
                {
                    // The header is the quoted short type name followed by a colon, which
                    // ActionListener resolves by name.
                    result += "\"" + type.Name + "\" : ";
                }
                else
                {
                    result += "\"" + type.Name + "\" : ";
                }
            }
            foreach (var m in memberInfos)
            {
                // GetSerializableMembers yields only fields and properties, so one of the two
                // branches applies.
                Accessor accessor = null;
                if (m is FieldInfo)
                {
                    var field = m as FieldInfo;
                    accessor = new FieldAccessor(obj, field);
                }
                else if (m is PropertyInfo)
                {
                    var property = m as PropertyInfo;
                    accessor = new PropertyAccessor(obj, property);
                }
                result += Serialize(accessor.Type, accessor.Value);

                result += ", ";
            }

            // When at least one member was written, this drops the trailing comma and space left
            // by the loop.
            result = result.Substring(0, result.Length - 2);
            result += "} ";
            return result;
        }

        public static string Serialize(Type type, object obj)
        {
            string result = string.Empty;
            if (type.IsPrimitive)
            {
                if (type == typeof(float))
                {
                    float v = (float)obj;
                    // Floats use five decimals and the invariant culture, e.g. 1.5f becomes
                    // 1.50000, matching the reader's invariant parse.
                    result += v.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    result += obj;
                }

            }
            else if (type == typeof(string))
            {
                result += "\"" + obj + "\"";
            }
            else if (type.IsEnum)
            {
                // Enums are written as their integer value.
                result += (int)obj;
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                var list = obj as IList;
                if (list == null || list.Count == 0)
                {
                    // A null list and an empty list are both written as [ ].
                    result += "[ ]";
                }
                else
                {
                    result += "[ ";

                    foreach (var item in list)
                    {
                        // Each item goes through the object overload with the shared mapping.
                        result += Serialize(item, mapping) + ", ";
                    }
                    result = result.Substring(0, result.Length - 2);
                    result += " ]";
                }
            }
            else
            {//Object
                result += Serialize(obj, mapping);
            }
            return result;
        }

        public static OutputNode Deserialize(string str) => Deserialize(str, mapping);

        /// <summary>
        /// 指定生成的節點類別
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        public static OutputNode Deserialize(string str, Dictionary<int, System.Type> mapping)
        {
            var inputStream = new AntlrInputStream(str);
            var lexer = new ActionLexer(inputStream);
            var tokenStream = new CommonTokenStream(lexer);
            var parser = new ActionParser(tokenStream) { BuildParseTree = true };
            var expressionContext = parser.main();
            var actionListener = new ActionListener(mapping);

            try
            {
                // On any exception during the walk, the input text is logged before rethrowing so
                // the failing text can be identified.
                ParseTreeWalker.Default.Walk(actionListener, expressionContext);
            }
            catch (Exception)
            {
                Debug.LogError(str);
                throw;
            }

            // Output is null when the text held no top-level action.
            return actionListener.Output;
        }
    }

}
