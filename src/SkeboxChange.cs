/*
 * Copies the inspector choices into Unity's global lighting and quality settings when the scene
 * starts, and again on demand through TestChange. Start always resets shadow cascades to 4 and
 * then, only if Qualityswitch is on, replaces that with the chosen count. Ambient lighting is
 * applied only if Ambientswitch is on, fog colour only if fogswitch is on, and the skybox whenever
 * a material is assigned. TestChange repeats the ambient, skybox and fog steps but never touches
 * shadow cascades.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Start also runs in the editor, so opening the scene overwrites its render settings.
/// </summary>
[ExecuteInEditMode]
public class SkeboxChange : MonoBehaviour
{   
    public bool Qualityswitch = false;
    public bool fogswitch = false;
    public bool Ambientswitch = false;

    /// <summary>
    /// Start maps these to cascade counts 1, 2 and 4.
    /// </summary>
    public enum QualityShadowCascades { NoCascades, TwoCascades, FourCascades };
    public enum EnvLightSource { Skybox, Gradient, Color };

    // Section Shadows section
    public QualityShadowCascades ShadowCascades;
    // END

    // Section Fog Section
    public Material skybox;
    /// <summary>
    /// The skybox has no switch of its own and is applied whenever it is assigned, even when
    /// fogswitch is off.
    /// </summary>
    public Color FogColor;
    // END

    // Section Ambient Lightning
    public EnvLightSource AmbientSource = EnvLightSource.Skybox;

    /// <summary>
    /// This is read only in Skybox mode, where it becomes RenderSettings.ambientIntensity.
    /// </summary>
    public float SkyIntensityMultplier;  //-- Skybox --//
    [ColorUsage(true, true)] public Color AmbientColor;  //-- Color --//

    [ColorUsage(true, true)] public Color SkyColor;  //-- Gradient --//
    [ColorUsage(true, true)] public Color EquatorColor;
    [ColorUsage(true, true)] public Color GroundColor;
    // End

    void Start()
    {
        //Shadows
        QualitySettings.shadowCascades = 4;     //Default for 3D Games.

        // With the switch off, the count stays at the 4 set just above.
        if (Qualityswitch)
        {
            // For example, TwoCascades gives a count of 2.
            if (ShadowCascades == QualityShadowCascades.NoCascades) //Default
                QualitySettings.shadowCascades = 1;

            if (ShadowCascades == QualityShadowCascades.TwoCascades)
                QualitySettings.shadowCascades = 2;

            if (ShadowCascades == QualityShadowCascades.FourCascades)
                QualitySettings.shadowCascades = 4;
        }


        //Ambient

        if (Ambientswitch)
        {
            // Change ambient lighting.
            if (AmbientSource == EnvLightSource.Skybox)
            {
                RenderSettings.ambientMode = AmbientMode.Skybox;
                RenderSettings.ambientIntensity = SkyIntensityMultplier;
            }

            // Flat and Trilight never write ambientIntensity, so any earlier value stays.
            if (AmbientSource == EnvLightSource.Color)
            {
                RenderSettings.ambientMode = AmbientMode.Flat;
                RenderSettings.ambientLight = AmbientColor;
            }

            if (AmbientSource == EnvLightSource.Gradient)
            {
                RenderSettings.ambientMode = AmbientMode.Trilight;
                RenderSettings.ambientSkyColor = SkyColor;
                RenderSettings.ambientEquatorColor = EquatorColor;
                RenderSettings.ambientGroundColor = GroundColor;
            }
        }

        // Unity's object test skips the assignment when the material is unassigned or destroyed.
        if (skybox)                             //Skybox                    
            RenderSettings.skybox = skybox;

        if (fogswitch)
            RenderSettings.fogColor = FogColor; //Apply
    }

    /// <summary>
    /// Adds a TestChange entry to this component's inspector context menu.
    /// </summary>
    [ContextMenu("TestChange")]
    public void TestChange()
    {
        // Change ambient lighting.
        if (Ambientswitch)
        {
            if (AmbientSource == EnvLightSource.Skybox)
            {
                RenderSettings.ambientMode = AmbientMode.Skybox;
                RenderSettings.ambientIntensity = SkyIntensityMultplier;
            }

            if (AmbientSource == EnvLightSource.Color)
            {
                RenderSettings.ambientMode = AmbientMode.Flat;
                RenderSettings.ambientLight = AmbientColor;
            }

            if (AmbientSource == EnvLightSource.Gradient)
            {
                RenderSettings.ambientMode = AmbientMode.Trilight;
                RenderSettings.ambientSkyColor = SkyColor;
                RenderSettings.ambientEquatorColor = EquatorColor;
                RenderSettings.ambientGroundColor = GroundColor;
            }
        }

        if (skybox)
            RenderSettings.skybox = skybox;

        if (fogswitch)
            RenderSettings.fogColor = FogColor;
    }
    
}
