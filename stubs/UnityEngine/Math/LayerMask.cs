// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, and the layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private int m_Mask;

		// Unity's built-in layers; the project's own layer list is not here, so a user layer
		// gets the next free index from 8 up the first time its name is asked for.
		private static readonly List<string> layers = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
		};

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (layers)
			{
				int index = layers.IndexOf(layerName);
				if (index >= 0) return index;
				if (layers.Count >= 32) return -1;
				layers.Add(layerName);
				return layers.Count - 1;
			}
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
