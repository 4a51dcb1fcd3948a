/*
 * A flow graph holds an output node, a flat list of every node under it, and named variables
 * stored as nodes. Setting Output walks the node tree with Flatten and calls OnAfterDeserialize on
 * each node with this graph. GetValue evaluates the output node. A variable is read by evaluating
 * its node; on first write, a ValueNode of the value's runtime type is created for it.
 * RegisterEvent and UnregisterEvent walk nodes, so Output must be set before they run.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using Fenratro.Flow;
using UnityEngine;

namespace Fenratro.Flow
{
	[JsonObject]
	public class BaseFlowGraph : INodeGraph, IEnumerable<OutputNode>, IEnumerable, IOutput, ICloneable
	{
		public Dictionary<string, UnityEngine.Object> ObjectReference { get; private set; } = new Dictionary<string, UnityEngine.Object>();

		[JsonIgnore]
		public Dictionary<string, OutputNode> Variables { get => _variables; set => _variables = value; }

		protected Dictionary<string, OutputNode> _variables;

		public List<OutputNode> nodes { get; protected set; }

		private IOutput _output;
		public IOutput Output
		{
			get => _output;
			set
			{
				_output = value;
				// A null value clears the output but leaves nodes as they were.
				if (value == null)
					return;
				OutputNode node = value as OutputNode;
				// A container node is flattened so every descendant is bound; a single node
				// becomes a one-item list.
				if (node is IEnumerable)
				{
					nodes = Flatten(node);
					foreach (OutputNode item in nodes)
					{
						item.OnAfterDeserialize(this);
					}
				}
				else
				{
					node.OnAfterDeserialize(this);
					nodes = new List<OutputNode>() { node };
				}
			}
		}

		public BaseFlowGraph()
		{
			_variables = new Dictionary<string, OutputNode>();
		}

		public BaseFlowGraph(OutputNode output) : this()
		{
			Output = output as IOutput;
		}

		/// <summary>
		/// This constructor leaves Output unset, so nodes stays null until Output is assigned.
		/// </summary>
		public BaseFlowGraph(Dictionary<string, OutputNode> variables)
		{
			_variables = variables;
		}

		public BaseFlowGraph(OutputNode output, Dictionary<string, OutputNode> variables)
		{
			// _variables is still null while the nodes are bound here, because it is stored only
			// after Output.
			Output = output as IOutput;
			_variables = variables;
		}

		#region - IOutput -


		public object GetValue()
		{
			return Output?.GetValue();
		}


		public T GetValue<T>()
		{
			// A null Output gives null, which the cast turns into null for reference types but
			// throws on for a non-nullable value type.
			return (T)Output?.GetValue();
		}
		#endregion

		public virtual object GetVariable(string name)
		{
			if (_variables.ContainsKey(name))
			{
				// Every read evaluates the stored node again rather than returning a cached value.
				return (_variables[name] as IOutput).GetValue();
			}
			else
			{
				return null;
			}
		}

		public T GetVariable<T>()
		{
			// The key is the type's simple name, so GetVariable<int>() reads "Int32".
			return GetVariable<T>(typeof(T).Name);
		}

		public T GetVariable<T>(string name)
		{
			return (T)GetVariable(name);
		}

		public void SetVariable(string name, object value)
		{
			if (!_variables.ContainsKey(name))
			{
				// value must not be null, since its runtime type picks the node type; a string
				// value creates a ValueNode<string>.
				var type = typeof(ValueNode<>).MakeGenericType(value.GetType());
				_variables.Add(name, Activator.CreateInstance(type) as OutputNode);
			}
			(_variables[name] as IInput).SetValue(value);
		}

		public IInput AddVariableIfNotFound<T>()
		{
			return AddVariableIfNotFound<T>(typeof(T).Name);
		}

		public IInput AddVariableIfNotFound<T>(string name)
		{
			// Creates a VariableNode<T> only when the name is free; an existing entry is returned
			// as it is, whatever its type.
			if (!_variables.ContainsKey(name))
			{
				var output = new VariableNode<T>();
				_variables.Add(name, output);
				return output;
			}
			else
			{
				return _variables[name] as IInput;
			}
		}

		#region - IEvent -

		public void RegisterEvent()
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				if (!(nodes[i] is ObjectEventNode e))
				{
					continue;
				}
				e.Register();
			}
		}

		public void UnregisterEvent()
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				if (!(nodes[i] is ObjectEventNode e))
				{
					continue;
				}
				e.Unregister();
			}
		}

		#endregion

		#region - IEnumerable -

		public virtual System.Collections.Generic.IEnumerator<OutputNode> GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return nodes.GetEnumerator();
		}

		#endregion

		#region - ICloneable -

		public virtual object Clone()
		{
			// This is a shallow copy: the clone shares nodes, variables and object references with
			// this graph.
			return MemberwiseClone();
		}
		#endregion

		/// <summary>
		/// Depth-first with an explicit stack, skipping items that aren't nodes; a root with
		/// children A then B yields root, B, A.
		/// </summary>
		private List<OutputNode> Flatten(OutputNode node)
		{
			List<OutputNode> result = new List<OutputNode>();
			Stack<OutputNode> stack = new Stack<OutputNode>();
			stack.Push(node);

			while (stack.Count > 0)
			{
				node = stack.Pop();
				result.Add(node);
				if (!(node is IEnumerable e))
				{
					continue;
				}
				foreach (object item in e)
				{
					node = item as OutputNode;
					if (node == null)
					{
						continue;
					}
					stack.Push(node);
				}
			}
			return result;
		}

		public override string ToString()
		{
			try
			{
				// An exception from a node's ToString gives the error text instead of spreading.
				return Output == null ? "NULL" : Output.ToString();
			}
			catch (Exception)
			{
				return "ERROR !!";
			}
		}
	}
}
