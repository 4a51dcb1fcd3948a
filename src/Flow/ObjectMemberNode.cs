/*
 * Base for nodes that reach a field or property by reflection. It keeps the member as a
 * declaring-type full name plus a member name, so it survives JSON round trips.
 */
using System;
using System.Reflection;
using Fenratro.Data;
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.Utility;

namespace Fenratro.Flow {

public abstract class ObjectMemberNode<T> : OutputNode<T> {

	/// <summary> 輸入物件 </summary>
	[Argument("輸入物件")]
	public IOutput objectNode;

	public string typeName;
	public string memberName;

	[JsonIgnore]
	protected MemberInfo _memberInfo;

	/// <summary>
	/// 要存取的 Member
	/// </summary>
	[JsonIgnore]
	public virtual MemberInfo memberInfo {
		set {
			_memberInfo = value;
			typeName = value.DeclaringType.FullName;
			memberName = value.Name;
		}
		get {
			return _memberInfo;
		}
	}

	internal override void OnBeforeSerialize(INodeGraph graph) {
		if (memberInfo != null) {
			typeName = memberInfo.DeclaringType.FullName;
			memberName = memberInfo.Name;
		}
		base.OnBeforeSerialize(graph);
	}

	internal override void OnAfterDeserialize(INodeGraph graph) {
		base.OnAfterDeserialize(graph);

		// Type.GetType finds a bare full name only in the calling assembly or mscorlib, so Unity's
		// core assembly is searched next.
		var type = Type.GetType(typeName) ?? typeof(Vector3).Assembly.GetType(typeName);
		if (type != null) {
			var members = type.GetMember(memberName);
			if (members.Length > 0) {
				// The first public member with that name is taken; if none is found the member
				// stays null.
				_memberInfo = members[0];
			}
		}
	}

}
}
