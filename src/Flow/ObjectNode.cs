/*
 * Outputs a Unity object that is not serialised itself. After loading, it is restored from the
 * graph's ObjectReference table, keyed by the guid string.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.UnityObject)]
	[Description("Unity 物件輸出")]
	public class ObjectNode<T> : OutputNode<T> where T : UnityEngine.Object
	{
		public Guid guid = Guid.Empty;
		[JsonIgnore]
		private T value;

		public override T GetValue(){
			return value;
		}

		internal override void OnAfterDeserialize (INodeGraph graph)
		{
			base.OnAfterDeserialize(graph);
			if(guid == Guid.Empty)
				return;
			
			if(graph.ObjectReference.ContainsKey(guid.ToString()))
			{
				value = graph.ObjectReference[guid.ToString()] as T;
			}
			else
			{
				Debug.LogError("Lost object reference " + guid);
				// When the lookup fails, the guid is kept, but value stays null and ToString
				// reports NULL.
				value = null;
			}          
		}
			
		public override string ToString(){
			if(value){
				return value.name + " = " + guid;
			}else{
				return "NULL !!";
			}
		}
	}
}
