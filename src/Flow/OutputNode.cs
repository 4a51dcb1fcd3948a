/*
 * Base of every flow node: it stores the editor position, receives its graph after
 * deserialization, and gives typed value access through OutputNode<T>.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow {
public abstract class OutputNode : ICloneable {

	[JsonIgnore]
	public Rect rect;

	[JsonIgnore]
	protected INodeGraph Graph {
		get;
		private set;
	}

	public float x = 0, y = 0;

	internal virtual void OnArgumentChange() {

	}

	internal virtual void OnAfterDeserialize(INodeGraph graph){
		// Graph is set only here, so it stays null until deserialization hands the graph in.
		Graph = graph;
	}

	internal virtual void OnBeforeSerialize(INodeGraph graph) {
	}

	public virtual object Clone() {
		// MemberwiseClone makes a shallow copy, so reference fields such as argument nodes are
		// shared with the original.
		return base.MemberwiseClone();
	}
}

public abstract class OutputNode<T> : OutputNode, IOutput {

	public override string ToString() {

		if (GetValue() == null) {
			return "NULL !!";
		}

		return GetValue().ToString();
	}

	public abstract T GetValue();

	object IOutput.GetValue() {
		return GetValue();
	}
}
}
