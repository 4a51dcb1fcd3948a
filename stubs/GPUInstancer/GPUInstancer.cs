// Stand-in for GPU Instancer: the prefab, prototype and cell types that src/GPUInstancer names.
namespace GPUInstancer
{
	public class GPUInstancerPrefab
	{
	}

	public class GPUInstancerPrefabPrototype
	{
	}

	/// <summary>A cell of the instancing grid, addressed by its coordinates.</summary>
	public abstract class GPUInstancerCell
	{
		public int coordX;
		public int coordY;
		public int coordZ;
	}
}
