/*
 * Builds an object graph from the parse tree of the action text format by reacting to ANTLR walker
 * callbacks. A list used as a stack holds one AccessorBase per open construct: an action or object
 * pushes a ClassAccessor, and an array pushes a ListAccessor. Each scalar value is written into
 * the member at the top accessor's CurrentIndex cursor, which then advances, so values are matched
 * to members purely by position in the order GetSerializableMembers yields them. When a construct
 * closes, its finished object is stored in the member of the accessor below it, or collected as a
 * result if nothing is below. ExitMain then exposes the single collected node as Output.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fenratro.Flow;
using System;
using System.Globalization;
using Fenratro.Utility;
using UnityEngine;
namespace Fenratro.Data.Converter
{
    public class ActionListener : ActionBaseListener
    {
        /// <summary>
        /// Integer keys mapped to node types, used when a header or a type argument is written as
        /// bare digits.
        /// </summary>
        private Dictionary<int, Type> mapping;

        /// <summary>
        /// The values of mapping, searched by short type name when a header is quoted.
        /// </summary>
        private List<Type> typeList;

        /// <summary>
        /// Open accessors, innermost last. A null entry marks an action whose header has not been
        /// entered yet.
        /// </summary>
        private List<AccessorBase> stack = new List<AccessorBase>();

        /// <summary>
        /// Namespaces tried in order, inside the assembly of OutputNode, when a quoted type name is
        /// not among the mapped types.
        /// </summary>
        public static readonly string[] namespaces = {
            "Fenratro.Flow",
            "Fenratro.Flow.Battle",
        };

        public OutputNode Output { get; private set; }

        /// <summary>
        /// Top-level nodes gathered by ExitAction; ExitMain accepts at most one.
        /// </summary>
        private List<OutputNode> result = new List<OutputNode>();

        public ActionListener(Dictionary<int, Type> mapping)
        {
            this.mapping = mapping;
            typeList = mapping.Values.ToList();
        }

        public override void EnterMain([NotNull] ActionParser.MainContext context)
        {
        }

        public override void ExitMain([NotNull] ActionParser.MainContext context)
        {
            // Zero results leave Output null, one becomes Output, and more than one throws
            // NotSupportedException.
            if (result.Count == 0)
            {
                Output = null;
            }
            else if (result.Count == 1)
            {
                Output = result[0];
            }
            else
            {
                throw new System.NotSupportedException("不支援多個 OutputNode 解析 !!");
            }
        }

        public override void EnterAction([NotNull] ActionParser.ActionContext context)
        {
            // This is only a placeholder. EnterHeader replaces it once the node type is known, so
            // the header must be entered before any value of this action.
            stack.Push(null);
        }

        public override void ExitAction([NotNull] ActionParser.ActionContext context)
        {
            // Peek on an emptied list returns null, so the outermost action always takes the else
            // branch and lands in result.
            AccessorBase pop = stack.Pop();
            AccessorBase current = stack.Peek();

            if (current != null)
            {
                // A nested action fills the member under the parent's cursor and moves the cursor
                // on, like any other value.
                current[current.CurrentIndex].Value = pop.Object;
                current.CurrentIndex++;
            }
            else
            {
                result.Add(pop.Object as OutputNode);
            }
        }

        public override void EnterHeader([NotNull] ActionParser.HeaderContext context)
        {
            // The header text is either a quoted type name or bare digits; see GetTypeByText.
            var type = GetTypeByHeader(context);
            ClassAccessor classAccessor = new ClassAccessor(type);

            //heade 只會發生在最外層，所以直接利用 index = stack.count -1，並覆蓋掉此 index 目前的值
            stack[stack.Count - 1] = classAccessor;
        }

        public override void EnterArray([NotNull] ActionParser.ArrayContext context)
        {
            var current = stack.Peek();
            // The list type is the declared type of the member at the parent's cursor, so that
            // member must be a list type that ListAccessor can create.
            var listAccessor = new ListAccessor(current[current.CurrentIndex].Type);

            stack.Push(listAccessor);
        }

        public override void ExitArray([NotNull] ActionParser.ArrayContext context)
        {
            AccessorBase pop = stack.Pop();
            AccessorBase current = stack.Peek();

            // This is the same hand-off as in ExitObject and a nested ExitAction: the completed
            // list fills the parent's current member, and the cursor advances.
            current[current.CurrentIndex].Value = pop.Object;
            current.CurrentIndex++;
        }

        public override void EnterObject([NotNull] ActionParser.ObjectContext context)
        {
            var current = stack.Peek();
            Type type = current[current.CurrentIndex].Type;
            ClassAccessor classAccessor = null;
            //Array 中有同時存在 AbilityNode、AttackNode，因此需推測 Object 的型別

            //如果是 OutputNode 代表是Array的元素，
            //因此透過text 來推估是哪個型別
            if (typeof(OutputNode).IsAssignableFrom(type))
            {
                // For an OutputNode member, the first argument names the concrete type, either as
                // a quoted name or as mapping digits.
                var vs = context?.arguments()?.value();

                //只會在發生於 ObjectValue 的 Key 是 Node 時發生
                if (vs != null && vs.Length > 0)
                {
                    var text = string.Empty;
                    if (vs[0].STRING() != null)
                    {
                        text = vs[0].STRING().GetText();
                    }
                    else if (vs[0].DIGITS() != null)
                    {
                        text = vs[0].DIGITS().GetText();
                    }
                    var nodeType = GetTypeByText(text);
                    if (nodeType != null)
                    {
                        // Once the concrete type is known, the children are removed, so the walker
                        // visits none of this object's values and the new node keeps the values
                        // its constructor set.
                        classAccessor = new ClassAccessor(nodeType);
                        //禁止解析底下的 value
                        context.children.Clear();
                    }

                }
            }
            else
            {
                // Members that are not OutputNode types are created as their declared type.
                classAccessor = new ClassAccessor(type);
            }

            stack.Push(classAccessor);
        }

        public override void ExitObject([NotNull] ActionParser.ObjectContext context)
        {
            AccessorBase pop = stack.Pop();
            AccessorBase current = stack.Peek();

            current[current.CurrentIndex].Value = pop.Object;
            current.CurrentIndex++;
        }

        public override void EnterValue([NotNull] ActionParser.ValueContext context)
        {
        }

        public override void ExitValue([NotNull] ActionParser.ValueContext context)
        {
            var text = context.GetText();
            var current = stack.Peek();
            object value = null;

            // Objects, actions and arrays have already stored themselves and advanced the cursor
            // in their own exit callbacks, so nothing is written here for them.
            if (context.@object() != null)
            {
            }
            else if (context.action() != null)
            {
                return;
            }
            else if (context.array() != null)
            {
                return;
            }
            else
            {
                Accessor accessor = current[current.CurrentIndex];
                if (context.NUMBER() != null)
                {
                    // NUMBER text is parsed with the invariant culture so the dot is the decimal
                    // separator. An int member truncates, so 2.7 becomes 2.
                    float v = float.Parse(text, CultureInfo.InvariantCulture);
                    if (accessor.Type == typeof(int))
                    {
                        value = (int)v;
                    }
                    else
                    {
                        value = v;
                    }
                }
                else if (context.DIGITS() != null)
                {
                    // DIGITS are stored as int, whatever the member type.
                    value = int.Parse(text);
                }
                else if (context.STRING() != null)
                {
                    // Only the surrounding quotes are removed; the text inside is kept as written.
                    value = text.Trim('"');
                }
                else if (context.BOOLEAN() != null)
                {
                    value = bool.Parse(text);
                }
                else if (context.NULL() != null) { }

                // A NULL literal leaves value null. It is still written, and the cursor still
                // moves on.
                accessor.Value = value;
                current.CurrentIndex++;
            }
        }

        private Type GetTypeByHeader(ActionParser.HeaderContext context)
        {
            return GetTypeByText(context.GetText());
        }

        private Type GetTypeByText(string s)
        {
            // Empty text yields null.
            if (s.Length > 0)
            {
                // Quoted text is a type name. Mapped types are checked first by short name, then
                // each entry of namespaces in OutputNode's assembly, e.g. "Foo" tries
                // Fenratro.Flow.Foo and then Fenratro.Flow.Battle.Foo.
                if (s[0] == '"')
                {
                    s = s.Trim('"');

                    var t = typeList.Find(item => item.Name == s);
                    if (t != null)
                    {
                        return t;
                    }

                    var assembly = typeof(OutputNode).Assembly;
                    for (int i = 0; i < namespaces.Length; i++)
                    {
                        var path = namespaces[i] + "." + s;
                        t = assembly.GetType(path);
                        if (t != null)
                        {
                            return t;
                        }
                    }
                }
                else
                {
                    // Unquoted text must be an integer key. int.Parse throws on anything else, and
                    // a key not in mapping yields null.
                    int k = int.Parse(s);
                    if (mapping.ContainsKey(k))
                    {
                        return mapping[k];
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The common shape for writing into an object being built. Object is the instance, the
    /// accessor list holds one Accessor per writable slot, and CurrentIndex is the cursor the
    /// listener advances after each value.
    /// </summary>
    abstract class AccessorBase
    {
        public Type Type { get; protected set; }

        public object Object { get; protected set; }

        public int CurrentIndex { get; set; }

        protected List<Accessor> accessor = new List<Accessor>();

        public virtual Accessor this[int index]
        {
            get
            {
                return accessor[index];
            }
        }
    }

    class ListAccessor : AccessorBase
    {
        private IList list;

        public Type GenericType { get; protected set; }

        public ListAccessor(Type listType)
        {
            // Creates the empty list through its parameterless constructor.
            // GetGenericArguments()[0] requires a generic list type such as List<T>.
            this.list = Activator.CreateInstance(listType) as IList;
            GenericType = listType.GetGenericArguments()[0];
            Type = listType;
            Object = this.list;
        }
        public override Accessor this[int index]
        {
            get
            {
                // Asking for one slot past the end grows the list by a null item plus a
                // ListItemAccessor for that position. Both lists grow together, so accessor.Count
                // is the new item's index; e.g. the first request for 0 adds list[0] and an
                // accessor for 0.
                if (index >= accessor.Count)
                {
                    list.Add(null);

                    var listItemAccessor = new ListItemAccessor(list, accessor.Count);
                    accessor.Add(listItemAccessor);
                    return listItemAccessor;
                }
                else
                {
                    return base[index];
                }
            }
        }
    }

    class ClassAccessor : AccessorBase
    {
        public ClassAccessor(Type type)
        {
            Type = type;
            // The instance comes from the type's parameterless constructor. Its accessors follow
            // GetSerializableMembers order, which is the positional order in which values are
            // read.
            Object = Activator.CreateInstance(type);

            var memberInfo = type.GetSerializableMembers();
            foreach (var m in memberInfo)
            {
                Accessor newAccessor = null;
                if (m is FieldInfo)
                {
                    var field = m as FieldInfo;
                    newAccessor = new FieldAccessor(Object, field);
                }
                else if (m is PropertyInfo)
                {
                    var property = m as PropertyInfo;
                    newAccessor = new PropertyAccessor(Object, property);
                }

                if (newAccessor != null)
                {
                    accessor.Add(newAccessor);
                }
            }
        }
    }
}
