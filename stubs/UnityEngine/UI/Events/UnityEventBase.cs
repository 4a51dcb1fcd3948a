// Stand-in for Unity's UnityEventBase (Unity UI): runtime listeners plus calls wired in a prefab (target and method name).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        // Calls set up in the prefab file, as Unity's inspector does: run before the runtime listeners.
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object[] args)
        {
            if (m_PersistentCalls == null) return;
            foreach (var call in m_PersistentCalls.ToArray())
                call?.Invoke(args);
        }
    }

    // One call wired in a prefab: m_Target is an object (or a GameObject, whose components are searched),
    // m_MethodName a public method taking nothing, the event's arguments, one value given in m_Argument, or one object given in
    // m_ObjectArgument (a GameObject passes its component of the parameter's type).
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public string m_Argument;
        public Object m_ObjectArgument;

        public void Invoke(object[] args)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
            var targets = m_Target is GameObject go ? (Object[])go.GetComponents<Component>() : new[] { m_Target };
            foreach (var target in targets)
            {
                foreach (var m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (m.Name != m_MethodName) continue;
                    var ps = m.GetParameters();
                    object[] callArgs;
                    if (m_ObjectArgument != null && ps.Length == 1)
                    {
                        object arg = m_ObjectArgument is GameObject ago && typeof(Component).IsAssignableFrom(ps[0].ParameterType)
                            ? ago.GetComponent(ps[0].ParameterType) : m_ObjectArgument;
                        if (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                        callArgs = new[] { arg };
                    }
                    else if (m_ObjectArgument != null) continue;
                    else if (m_Argument != null && ps.Length == 1)
                        callArgs = new[] { ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, m_Argument)
                            : Convert.ChangeType(m_Argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                    else if (m_Argument == null && ps.Length == args.Length && Matches(ps, args))
                        callArgs = args;
                    else if (m_Argument == null && ps.Length == 0)
                        callArgs = Array.Empty<object>();
                    else continue;
                    m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
                    return;
                }
            }
        }

        static bool Matches(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }
    }
}
