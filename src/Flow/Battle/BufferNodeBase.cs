/*
 * Defines the nodes of a buff behaviour graph, each of which returns a Status when evaluated. The
 * root holds event nodes keyed by timing; OnEvent on an event runs its children in order.
 * Collection and event nodes pass serialization hooks and cloning down to their children.
 * Composites combine child statuses: the event collection runs all of them, priority stops at the
 * first non-failure, and sequence stops at the first non-success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;
using Logger = Fenratro.Logger;

namespace Fenratro.Flow.Battle
{
	public abstract class BufferNode : OutputNode<Status>
	{
		/// <summary>
		/// Excluded from JSON, so a finish callback exists only at runtime.
		/// </summary>
		[JsonIgnore]
		public Action onFinish;

		/// <summary>
		/// Looks the manager up by type alone, with no variable name; the result is null when the
		/// node has no graph.
		/// </summary>
		protected WuxiaBattleManager WuxiaBattleManager => Graph?.GetVariable<WuxiaBattleManager>();

		public override string ToString() => GetType().Name;

		public virtual void OnFinish()
		{
			onFinish?.Invoke();
		}
	}

	public abstract class BufferCondition : BufferNode
	{
		public const string Category = "增益條件";
	}

	public abstract class BufferActionNode : BufferNode
	{
		public const string Category = "增益動作";
	}

	public abstract class BufferCompositeNode : BufferEventCollectionNode
	{
		public const string Category = "增益控制";
	}

	[JsonObject]
	public abstract class BufferCollectionNode<T> : BufferNode, IEnumerable<T> where T : OutputNode
	{
		[Argument("子節點")]
		public List<T> child = new List<T>();

		public void Add(T node) => child.Add(node);

		public void Remove(T node) => child.Remove(node);

		public IEnumerator<T> GetEnumerator() => child.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override Status GetValue() => Status.Success;

		internal override void OnAfterDeserialize(INodeGraph graph)
		{
			// Children are restored before the node's own base hook runs.
			for (int i = 0; i < child.Count; i++)
			{
				child[i].OnAfterDeserialize(graph);
			}
			base.OnAfterDeserialize(graph);
		}

		internal override void OnBeforeSerialize(INodeGraph graph)
		{
			for (int i = 0; i < child.Count; i++)
			{
				child[i].OnBeforeSerialize(graph);
			}
			base.OnBeforeSerialize(graph);
		}

		public override object Clone()
		{
			var collection = base.Clone() as BufferCollectionNode<T>;
			// Replaces the list the base clone took over with fresh clones of each child, so the
			// copy shares no child nodes with the original.
			collection.child = new List<T>();
			foreach (var node in child)
			{
				collection.child.Add(node.Clone() as T);
			}
			return collection;
		}
	}

	[Description("內部使用/事件動作集合")]
	public class BufferEventCollectionNode : BufferCollectionNode<BufferNode>
	{
		public override Status GetValue()
		{
			if (this.child == null || this.child.Count == 0)
			{
				return Status.Success;
			}

			// Child statuses are ignored. The first exception skips the remaining children, is
			// logged and turns the result into Error.
			try
			{
				for (int i = 0; i < this.child.Count; i++)
				{
					this.child[i].GetValue();
				}
			}
			catch (Exception e)
			{
				Logger.Log(e);
				return Status.Error;
			}
			return Status.Success;
		}
	}

	[Description("內部使用/根節點")]
	public class BufferRootNode : CollectionNode<BufferEventNode>
	{
		public override string ToString()
		{
			string output = string.Empty;

			// Each event appears on its own line, named by its timing's display name.
			foreach (var child in child)
			{
				output += child.ToString() + "\n";
			}
			return output;
		}
	}

	[Description("事件")]
	public class BufferEventNode : BufferNode, IEventNode, IEnumerable<BufferNode>
	{
		public const string Category = "觸發事件";

		[InputField("發生時機")]
		public BufferTiming eventType;

		public override Status GetValue() => Status.Success;

		public virtual void Register() { }

		public virtual void Unregister() { }

		public List<BufferNode> child = new List<BufferNode>();
		public BufferEventNode() { }

		public BufferEventNode(BufferTiming eventType) => this.eventType = eventType;

		/// <summary>
		/// Child statuses are discarded, so one failing child does not stop the others.
		/// </summary>
		public virtual void OnEvent()
		{
			if (child == null) return;
			for (int i = 0; i < child.Count; i++)
			{
				child[i].GetValue();
			}
		}

		public void Add(BufferNode node) => child.Add(node);

		public void Remove(BufferNode node) => child.Remove(node);

		public IEnumerator<BufferNode> GetEnumerator() => child.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => child.GetEnumerator();

		internal override void OnBeforeSerialize(INodeGraph graph)
		{
			foreach (var node in child)
			{
				node.OnBeforeSerialize(graph);
			}
			base.OnBeforeSerialize(graph);
		}

		internal override void OnAfterDeserialize(INodeGraph graph)
		{
			foreach (var node in child)
			{
				node.OnAfterDeserialize(graph);
			}
			base.OnAfterDeserialize(graph);
		}

		public override object Clone()
		{
			BufferEventNode clone = base.Clone() as BufferEventNode;
			clone.child = new List<BufferNode>();
			foreach (var node in child)
			{
				// A null child stays null in the clone, keeping positions aligned.
				clone.child.Add(node?.Clone() as BufferNode);
			}
			return clone;
		}

		public override string ToString()
		{
			// Reads DisplayNameAttribute from the enum field that matches the timing; without one,
			// the plain enum name is used.
			var display = eventType.GetType()?
				.GetField(eventType.ToString())?
				.GetCustomAttributes(typeof(DisplayNameAttribute), false);

			if (display != null && display.Length > 0)
			{
				return (display[0] as DisplayNameAttribute).Name;
			}
			else
			{
				return eventType.ToString();
			}
		}
	}

	[Description("增益控制/執行到成功")]
	public class BufferPriorityNode : BufferCompositeNode
	{
		public override Status GetValue()
		{
			if (this.child == null || this.child.Count == 0)
			{
				return Status.Success;
			}

			// Null children are skipped. For statuses Failure, Success, Failure, the second
			// child's Success is returned and the third child is never run; if every child fails,
			// the result is Failure.
			for (int i = 0; i < this.child.Count; i++)
			{
				if (this.child[i] == null)
				{
					continue;
				}
				Status status = this.child[i].GetValue();
				if (status != Status.Failure)
				{
					return status;
				}
			}
			return Status.Failure;
		}
	}

	[Description("增益控制/執行到失敗")]
	public class BufferSequenceNode : BufferCompositeNode
	{
		public override Status GetValue()
		{
			if (this.child == null || this.child.Count == 0)
			{
				return Status.Success;
			}

			// Null children are skipped. For Success, Failure, Success, Failure is returned and
			// the third child does not run; an empty list counts as Success.
			for (int i = 0; i < this.child.Count; i++)
			{
				if (this.child[i] == null)
				{
					continue;
				}

				Status status = this.child[i].GetValue();
				if (status != Status.Success)
				{
					return status;
				}
			}
			return Status.Success;
		}
		protected virtual void OnFaliure(int idx) { }
	}
}
