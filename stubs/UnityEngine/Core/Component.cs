// Stands in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject, with component lookups and the enabled flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject attachedGo;

		/// <summary>
		/// Still gives the GameObject after this component is destroyed; Unity throws
		/// MissingReferenceException for a destroyed component.
		/// </summary>
		public GameObject gameObject => attachedGo;
		public Transform transform => attachedGo?.transform;
		public string tag { get => attachedGo.tag; set => attachedGo.tag = value; }

		public T GetComponent<T>() => attachedGo.GetComponent<T>();
		public Component GetComponent(Type type) => attachedGo.GetComponent(type);
		public T[] GetComponents<T>() => attachedGo.GetComponents<T>();
		public void GetComponents<T>(List<T> results) => attachedGo.GetComponents(results);
		public Component[] GetComponents(Type type) => attachedGo.GetComponents(type);
		public T GetComponentInChildren<T>() => attachedGo.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => attachedGo.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => attachedGo.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>() => attachedGo.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => attachedGo.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> results) => attachedGo.GetComponentsInChildren(false, results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => attachedGo.GetComponentsInChildren(includeInactive, results);
		public T GetComponentInParent<T>() => attachedGo.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>() => attachedGo.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive) => attachedGo.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => enabledFlag && attachedGo != null && attachedGo.activeInHierarchy;
	}
}
