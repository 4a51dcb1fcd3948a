/*
 * Holds the game's shared settings as static fields: path templates filled in with string.Format,
 * loading switches, asset bundle and save settings, image suffix names, logging level and player
 * preferences. Because every field is static, a change made by any caller applies to the whole
 * game at once. The fields tagged with JsonProperty are the ones marked for Json.NET, and LogLevel
 * is converted to its name rather than its number.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Fenratro
{
    [System.Serializable]
    public sealed class GameConfig
    {
        #region ----![Basic Game Setting]!----
        /// <summary>
        /// A const is copied into the code that uses it, so code built against an older value keeps
        /// that value until it is rebuilt.
        /// </summary>
        public const string GameVersion = "1.036041002";
        public static string ConfigName = "Config.json";

        public static bool IsSkipOpening = false;

        /// <summary>
        /// Each flag switches one category of loading on or off.
        /// </summary>
        public static bool IsLoadAll = true;  // 预载入
        public static bool IsLoadNpc = true;
        public static bool IsLoadEventCube = true;
        public static bool IsLoadUI = true;
        public static bool IsPreloadEffect = true;
        #endregion

        #region ----![CONST]!----
        public static float BlackScreenFadeTime = .3f;
        public static string DefaultMapId = "S0605";
        public static string Player = "Player";
        public static string PlayerTag = "Player";
        public static string BattleFSMPath = "FSM/BattleStateMachine";
        public static string BattleManager = "Battle/WuxiaBattleManager";
        public static string PlayerRoomMapId = "S0202";
        // AssetBundle
        public static string AssetBundlePath = "AssetBundles/";
        /// <summary>
        /// Unlike the other asset paths this one names a file and has no placeholder.
        /// </summary>
        public static string AssetBundleSheet = "AssetBundles/AssetBundleSheet.sheet";
        public static int AssetBundleMaxCount = 100;
        public static bool IsResourcesLoadFromAssetBundle = true;

        // SaveFile
        public static string SaveFilePath = "SaveData/{0}";
        /// <summary>
        /// Same folder as SaveFilePath, with ".json" added after the {0} slot.
        /// </summary>
        public static string DebugSaveFilePath = "SaveData/{0}.json";
        public static string GameDataHeader = "WUXIASCHOOL_B_1_0";

        // 3D model prefab path
        public static string MainGameObjectName = "Game";
        /// <summary>
        /// {2} appears twice, so filling it with "Female", "m" and "in0102" gives exactly
        /// DefaultModelPath.
        /// </summary>
        public static string ModelPath = "Character/{0}_{1}/{2}/Prefab/{2}.prefab";
        public static string DefaultModelPath = "Character/Female_m/in0102/Prefab/in0102.prefab";

        // BackgroundMusic path
        public static string BackgroundMusicPath = "Audio/Music/{0}";

        // UI sound path
        [JsonProperty]
        public static string UISoundFolder = "Audio/Sound/UI/";

        // Talk audio path
        public static string TalkAudioPath = "Resources_Audio/Talk/{0}";  // 音效

        // Environmental sound
        public static string EnvironmentalSoundPath = "Audio/Sound/Environmental/{0}";

        // Effect
        public static string EffectPath = "Config/Effect/";
        /// <summary>
        /// Repeats EffectPath followed by "{0}.json", so the two strings must change together.
        /// </summary>
        public static string EffectPathFormat = "Config/Effect/{0}.json";
        public static string EffectPrefabPath = "Effects";
        /// <summary>
        /// Likewise repeats EffectPrefabPath followed by "/{0}.prefab".
        /// </summary>
        public static string EffectPrefabPathFormat = "Effects/{0}.prefab";

        // Cinematic config
        public static string CinematicPath = "Config/Cinematic/{0}.json";

        // Schedule
        public static string SchedulerPath = "Config/Schedule/{0}.json";

        // AnimatorController
        public static string NpcAnimatorPath = "Characters/Animator/OverrideNPC.overrideController";
        // Animation
        public static string AnimationPath = "Character/All_action/Animation/";
        public static string UnitAnimatorPath = "Characters/Animator/OverrideUnit.overrideController";

        // Battle
        public static string BattleLuaScriptPath = "Config/Battle/Lua/";
        public static string BattleImagePath = "Image/UI/UIUtility/BattleText/{0}.png";
        public static string ButtleSchedulePath = "Config/Battle/Schedule/";
        public static string ButtleBufferPath = "Config/Battle/Buffer/";

        // Icon path
        public static string IconPath = "Image/Icon/{0}.png";

        // FullProtrait path
        public static string FullProtraitPath = "Image/FullProtrait/{0}.png";
        /// <summary>
        /// Second slot selects a variant, e.g. "A" and "Happy" give
        /// "Image/FullProtrait/A_Happy.png".
        /// </summary>
        public static string FullEmotionalProtraitPath = "Image/FullProtrait/{0}_{1}.png";

        // HalfProtrait path
        public static string HalfProtraitPath = "Image/HalfProtrait/{0}_General.png";
        /// <summary>
        /// Both portrait formats take the same single {0} and add fixed suffixes.
        /// </summary>
        public static string HeadProtraitPath = "Image/HeadProtrait/{0}_General_s.png";

        //element path
        public static string ElementPath = "Image/Icon/Element_{0:00}.png";

        //Props
        public static string PropsCategoryPath = "Image/Icon/PropsCategory{0:000}.png";

        //Nurturance Path
        public static string NurturanceBackPath = "Image/NurturanceBack/{0}_{1}.png";
        // 養成指令按下後, 等按鈕退場動畫 (UINurturance.BtnOutTime) 播完才執行.
        public static float NurturanceLookMovieTime = 0.2f;
        #endregion

        #region -----![Logger]!-----
        /// <summary>
        /// StringEnumConverter writes the level as its name, such as "ERROR", and reads it back
        /// from that name.
        /// </summary>
        [JsonPropertyAttribute]
        [JsonConverter(typeof(StringEnumConverter))]
        public static Logger.LogLevel LogLevel = Logger.LogLevel.ERROR;
        #endregion

        #region -----![Image suffix]!-----
        /// <summary>
        /// Plain suffix strings, not format templates.
        /// </summary>
        public static string Normal = "Normal";
        public static string Highlighted = "Highlighted";
        public static string UnHighlighted = "UnHighlighted";
        public static string Disabled = "Disabled";

        public static string Show = "Show";
        public static string Close = "Close";
        public static string Pressed = "Pressed";
        #endregion

        #region -----![***]!-----
        [JsonPropertyAttribute]
        public static string Language = "chs";                       // 语言
        [JsonPropertyAttribute]
        public static string Quality = "Fantastic";                 // 图像品质
        [JsonPropertyAttribute]
        public static string Resolution = "1920x1080";              // 解析度
        [JsonPropertyAttribute]
        public static bool FullScreen = true;                      // 是否全屏
        [JsonPropertyAttribute]
        public static int vSyncCount = 1;                            // 垂直同步
        /// <summary>
        /// MusicPlayer multiplies every music volume by this; 1.0 leaves the per-track percent
        /// unchanged.
        /// </summary>
        [JsonPropertyAttribute]
        public static float MusicVolume = 1.0f;                      // 背景音乐采样
        /// <summary>
        /// PlaySound and PlayPreviewSound multiply every effect volume by this.
        /// </summary>
        [JsonPropertyAttribute]
        public static float SoundVolume = 1.0f;                      // 音效采样
        [JsonPropertyAttribute]
        public static bool IsShowNormalGrid = false;
        [JsonPropertyAttribute]
        public static bool IsShowElement = false;
        #endregion
    }
}
