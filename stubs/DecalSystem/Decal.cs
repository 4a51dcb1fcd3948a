// Stand-in for the DecalSystem asset's Decal: a projected decal that shows one material.
using UnityEngine;

namespace DecalSystem
{
	public class Decal : MonoBehaviour
	{
		public Material Material { get; private set; }

		public void ChangeMaterial(Material material) => Material = material;

		/// <summary>Rebuilds the decal mesh: there is no mesh here, so nothing to do.</summary>
		public void BuildAndSetDirty()
		{
		}
	}
}
