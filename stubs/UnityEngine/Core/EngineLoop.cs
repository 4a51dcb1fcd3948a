// Stands in for the Unity player's frame loop: script messages (Awake..OnDestroy) by reflection, coroutines, Invoke, deferred Destroy and async operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>The player's main-thread context: set it as the current one, and an await in a script
		/// resumes on the frame loop (after Update), as in Unity's player.</summary>
		public static System.Threading.SynchronizationContext MainThreadContext => mainThread;

		sealed class FrameSynchronizationContext : System.Threading.SynchronizationContext
		{
			readonly System.Collections.Concurrent.ConcurrentQueue<(System.Threading.SendOrPostCallback, object)> queue = new();

			public override void Post(System.Threading.SendOrPostCallback d, object state) => queue.Enqueue((d, state));

			/// <summary>
			/// Runs the callback at once on the calling thread, even off the main thread; Unity's
			/// context runs it at once only on the main thread, and otherwise queues it and blocks
			/// until the frame loop has run it.
			/// </summary>
			public override void Send(System.Threading.SendOrPostCallback d, object state) => d(state);

			public void Clear() => queue.Clear();

			public void Run()
			{
				for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
				{
					try { item.Item1(item.Item2); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}

		static readonly FrameSynchronizationContext mainThread = new FrameSynchronizationContext();

		sealed class InvokeEntry { public MonoBehaviour mb; public string method; public float time; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<(Object obj, float time)> timedDestroy = new List<(Object, float)>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool inEndOfFrame;

		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			FrameCount++;
			// Time moves exactly 1/60 s per call whatever real time has passed, where Unity
			// measures deltaTime from the real frame time.
			Time.Advance(1f / 60f);

			foreach (var b in behaviours.ToArray())
				if (!b.started && Running(b))
				{
					b.started = true;
					if (CallMessage(b, "Start") is IEnumerator routine && Running(b))
						b.StartCoroutine(routine);
				}

			// Each fixed step only sends FixedUpdate; Unity's fixed step also simulates physics
			// and sends the collision and trigger messages.
			while (Time.nextFixed <= Time.timeD + 1e-6)
			{
				Time.inFixed = true;
				RunMessage("FixedUpdate");
				Time.inFixed = false;
				Time.nextFixed += Time.fixedDeltaTime > 0f ? Time.fixedDeltaTime : 0.02f;
			}

			RunMessage("Update");
			mainThread.Run();
			RunInvokes();
			StepCoroutines(false);
			Animator.UpdateAll();
			RunMessage("LateUpdate");
			inEndOfFrame = true;
			StepCoroutines(true);
			inEndOfFrame = false;

			// Timed and queued destroys take effect only after the WaitForEndOfFrame coroutines,
			// so those coroutines still find the objects alive; Unity destroys before rendering,
			// which comes before WaitForEndOfFrame.
			for (int i = timedDestroy.Count - 1; i >= 0; i--)
				if (Time.time + 1e-5f >= timedDestroy[i].time)
				{
					ScheduleDestroy(timedDestroy[i].obj, 0f);
					timedDestroy.RemoveAt(i);
				}
			for (int i = 0; i < destroyQueue.Count; i++)
				DestroyNow(destroyQueue[i]);
			destroyQueue.Clear();

			foreach (var op in pendingOps.ToArray())
				if (op.TryComplete())
					pendingOps.Remove(op);

			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);

			UnityEngine.Video.VideoPlayer.UpdateAll();
			CullingGroup.UpdateAll();
			Input.NextFrame();
		}

		/// <summary>Destroys every object, clears the scene and resets Time (between test runs).</summary>
		public static void Reset()
		{
			mainThread.Clear();
			foreach (var g in objects.ToArray())
				if (!g.destroyed && g.transform.parentTr == null)
					DestroyNow(g);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			timedDestroy.Clear();
			pendingOps.Clear();
			invokes.Clear();
			Animator.live.Clear();
			FrameCount = 0;
			QuitRequested = false;
			inEndOfFrame = false;
			Time.Reset();
			Resources.ClearCache();
			SceneManagement.SceneManager.ResetScenes();
		}

		static bool Running(MonoBehaviour b) => !b.destroyed && b.onEnabledCalled;

		static void RunMessage(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.started && Running(b))
					CallMessage(b, message);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[(type, name, parameters)] = found;
			return found;
		}

		internal static object CallMessage(Object target, string name)
		{
			var m = FindMethod(target.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, null);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
		}

		// ---- object registry and lifecycle ----

		internal static void Register(GameObject g) => objects.Add(g);

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (var g in objects.ToArray())
				if (!g.destroyed) yield return g;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (var g in LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		static List<GameObject> Subtree(GameObject g, List<GameObject> list = null)
		{
			list ??= new List<GameObject>();
			list.Add(g);
			foreach (var c in g.transform.children.ToArray())
				Subtree(c.attachedGo, list);
			return list;
		}

		/// <summary>Makes a template tree (a fresh clone) part of the scene and wakes it.</summary>
		internal static void MakeLive(GameObject root)
		{
			foreach (var g in Subtree(root))
			{
				g.template = false;
				objects.Add(g);
				foreach (var c in g.components)
					if (c is MonoBehaviour mb) behaviours.Add(mb);
					else if (c is Animator a) Animator.live.Add(a);
			}
			if (root.activeInHierarchy)
				ActiveChanged(root, true);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				Wake(mb);
			}
			else if (c is Animator a) Animator.live.Add(a);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.attachedGo.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.onEnabledCalled && !mb.destroyed && mb.attachedGo.activeInHierarchy)
			{
				mb.onEnabledCalled = true;
				CallMessage(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (!mb.onEnabledCalled) return;
			mb.onEnabledCalled = false;
			CallMessage(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			foreach (var x in Subtree(g))
				foreach (var c in x.components.ToArray())
					if (c is MonoBehaviour mb)
					{
						if (nowActive) Wake(mb);
						else if (!x.activeInHierarchy)
						{
							Sleep(mb);
							StopCoroutines(mb, co => true);
						}
					}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.attachedGo == null || b.attachedGo.template || b.destroyed) return;
			if (b.enabledFlag) Wake(mb);
			else Sleep(mb);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) timedDestroy.Add((obj, Time.time + t));
			else if (!destroyQueue.Exists(o => ReferenceEquals(o, obj))) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			switch (obj)
			{
				case GameObject g:
					var all = Subtree(g);
					foreach (var x in all)
						foreach (var c in x.components.ToArray())
							if (c is MonoBehaviour mb && !x.template) Sleep(mb);
					foreach (var x in all)
					{
						foreach (var c in x.components.ToArray())
							DestroyComponent(c);
						x.destroyed = true;
					}
					g.transform.parentTr?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
					g.transform.parentTr = null;
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					if (c is MonoBehaviour b) Sleep(b);
					DestroyComponent(c);
					c.attachedGo.components.RemoveAll(x => ReferenceEquals(x, c));
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				CancelInvokes(mb, null);
				if (mb.awoken && !mb.attachedGo.template)
					CallMessage(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, Root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines)
				if (ReferenceEquals(co.owner, mb) && !co.done && which(co))
				{
					co.done = true;
					co.stack.Clear();
				}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.attachedGo.activeInHierarchy)
				{
					co.done = true;
					continue;
				}
				if (co.endOfFrame != endOfFrame || FrameCount < co.resumeFrame || Time.time + 1e-5f < co.resumeTime) continue;
				if (co.waitFor is Coroutine other && !other.done) continue;
				if (co.waitFor is AsyncOperation op && !op.isDone) continue;
				Step(co);
			}
		}

		static void Step(Coroutine co)
		{
			co.waitFor = null;
			co.endOfFrame = false;
			co.resumeTime = float.NegativeInfinity;
			co.resumeFrame = FrameCount + 1;
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					co.done = true;
					foreach (var waiting in coroutines.ToArray())
						if (!waiting.done && waiting.waitFor == co && !waiting.owner.destroyed && waiting.owner.attachedGo.activeInHierarchy
							&& waiting.endOfFrame == inEndOfFrame && FrameCount >= waiting.resumeFrame)
							Step(waiting);
					return;
				}
				var e = co.stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.done = true;
					co.stack.Clear();
					return;
				}
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				switch (e.Current)
				{
					case IEnumerator nested:
						co.stack.Push(nested);
						continue;
					case WaitForEndOfFrame _:
						co.endOfFrame = true;
						co.resumeFrame = inEndOfFrame ? FrameCount + 1 : FrameCount;
						break;
					case WaitForSeconds w:
						co.resumeTime = Time.time + w.m_Seconds;
						break;
					case object other:
						co.waitFor = other;
						break;
				}
				return;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
			invokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.time + time });

		internal static void CancelInvokes(MonoBehaviour mb, string method) =>
			invokes.RemoveAll(e => ReferenceEquals(e.mb, mb) && (method == null || e.method == method));

		static void RunInvokes()
		{
			foreach (var e in invokes.ToArray())
			{
				if (e.mb.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				if (Time.time + 1e-5f < e.time || !invokes.Contains(e)) continue;
				invokes.Remove(e);
				CallMessage(e.mb, e.method);
			}
		}

		// ---- async operations ----

		internal static void AddPending(AsyncOperation op) => pendingOps.Add(op);
	}
}
