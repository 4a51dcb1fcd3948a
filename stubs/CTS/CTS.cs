// Stand-in for CTS (Complete Terrain Shader): the profile and the shader library that CTSMaterials reads.
using UnityEngine;

namespace CTS
{
	public class CTSProfile : Object
	{
		public bool m_useMaterialControlBlock;
	}

	public static class CTSShaders
	{
		/// <summary>No CTS shader library is loaded here (nothing is rendered), so no shader is found.</summary>
		public static Shader GetShader(string shaderType) => null;
	}
}
