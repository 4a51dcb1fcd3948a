/*
 * Helps rebuild saved node graphs with Newtonsoft.Json: a binder maps type names to types, a trace
 * writer logs serializer events together with Mono heap figures, and resolvers hold an integer
 * node reference until a map from reference to OutputNode is complete, then write the node into a
 * field or a list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.Profiling;

namespace Fenratro.Flow
{
    public class SerializeBundle
    {
        public List<OutputNode> nodes;
        public Dictionary<string, OutputNode> variables;
        public IOutput output;
    }

    /// <summary>
    /// Ignores the assembly name and tries Type.GetType first, then the Unity assembly that defines
    /// Vector3; null comes back when neither one finds the type.
    /// </summary>
    public class CustomSerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = System.Type.GetType(typeName) ?? typeof(Vector3).Assembly.GetType(typeName);

            return type;
        }
    }

    class NodeGraphTraceWriter : ITraceWriter
    {
        /// <summary>
        /// Passes every level through, and after each message logs the Mono heap and used sizes so
        /// memory growth during a load can be followed.
        /// </summary>
        public System.Diagnostics.TraceLevel LevelFilter => System.Diagnostics.TraceLevel.Verbose;

        public void Trace(System.Diagnostics.TraceLevel level, string message, Exception ex)
        {
            UnityEngine.Debug.Log($"[{level}] {message}");
            if(ex != null)
            {
                UnityEngine.Debug.LogException(ex);
            }
            UnityEngine.Debug.Log($"Heap = {Profiler.GetMonoHeapSize()}, Used = {Profiler.GetMonoUsedSize()}");
        }
    }

    class Resolver
    {
        protected int reference;

        public Resolver(int reference)
        {
            this.reference = reference;
        }

        public virtual void Resolve(Dictionary<int, OutputNode> map)
        {

        }
    }

    class FieldResolver : Resolver
    {
        object parent;
        System.Reflection.FieldInfo field;

        public FieldResolver(System.Reflection.FieldInfo field, object parent, int reference) : base(reference)
        {
            this.parent = parent;
            this.field = field;
        }

        public override void Resolve(Dictionary<int, OutputNode> map)
        {
            if (!map.ContainsKey(reference))
            {
                // The reference prints as at least two hex digits, e.g. 10 as "0A", next to the
                // owning object's type name.
                Debug.LogError(reference.ToString("X2") + " : " + parent.GetType().Name);
            }
            field.SetValue(parent, map[reference]);
        }
    }

    class ListItemResolver : Resolver
    {
        System.Collections.IList list;

        public ListItemResolver(System.Collections.IList list, int reference) : base(reference)
        {
            this.list = list;
        }

        public override void Resolve(Dictionary<int, OutputNode> map)
        {
            OutputNode node = map[reference];
            // Appends, so the list's order follows the order in which Resolve is called.
            list.Add(node);
        }
    }
}
