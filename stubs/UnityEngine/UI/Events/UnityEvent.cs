// Stand-in for Unity's UnityEvent and UnityEvent<T0>, <T0,T1> (Unity UI): listeners added, removed and invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c == call);
        public override void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(c => c == call);
        public override void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }

    /// <summary>
    /// Unity also has UnityEvent&lt;T0, T1, T2&gt; and UnityEvent&lt;T0, T1, T2, T3&gt;; this stub
    /// stops at two arguments.
    /// </summary>
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.RemoveAll(c => c == call);
        public override void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (var call in calls.ToArray()) call(arg0, arg1);
        }
    }
}
