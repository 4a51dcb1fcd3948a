/*
 * Builds terrain materials from shaders that CTSShaders looks up by type name. When a profile sets
 * m_useMaterialControlBlock, the material is cached per shader type and profile name in a static
 * dictionary and reused on later calls. Otherwise every call returns a fresh material.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace CTS
{
    public static class CTSMaterials
    {
        /// <summary>
        /// Keys equal the material name, shaderType + ":" + profile name, and nothing here ever
        /// removes an entry.
        /// </summary>
        static Dictionary<string, Material> m_materialLookup = new Dictionary<string, Material>();

        //Create a new CTS material with a given shader type (uses the CTS shader library)
        //Note : to use this function, you have to create and ADD a shader to the shader library 
        public static Material GetMaterial(string shaderType, CTSProfile profile)
        {
            if (profile.m_useMaterialControlBlock)
            {
                Material existingMat;
                if (m_materialLookup.TryGetValue(shaderType + ":" + profile.name, out existingMat))
                    return existingMat;
            }

            Shader shader = CTSShaders.GetShader(shaderType);
            if (shader == null)
            {
                UnityEngine.Debug.LogErrorFormat("Could not create CTS material for shader : {0}. Make sure you add your CTS shader is pre-loaded!", shaderType);
                // A missing shader is never cached, so every later call for it logs again and
                // returns null.
                return null;
            }

            Stopwatch matGenTime = Stopwatch.StartNew();
            Material m = new Material(shader);
            m.name = shaderType + ":" + profile.name;
            if (profile.m_useMaterialControlBlock) {
                // DontSave keeps the shared material out of saved scenes, since it outlives any
                // one scene.
                m.hideFlags = HideFlags.DontSave;
                m_materialLookup.Add(m.name, m);
            }

            if (matGenTime.ElapsedMilliseconds > 5)
            {
            }

            return m;
        }
    }
}
