/*
 * Root save object for one play-through. It holds time, map, player position, camera, money and
 * the managers for every game system, and marks which members stay out of JSON and MessagePack.
 * GetDefault builds the new-game template. It registers the player and a fixed set of character
 * ids in the community, puts the player in the party and starts the round. It then creates the
 * player's info and a randomly chosen exterior from the data provider. Camera state moves through
 * RecordCameraInfo, the cinematic override and WriteCameraInfo, which are linked by the IsRecord
 * flag.
 */
using MessagePack;
using System;
using System.ComponentModel;
using UnityEngine;
using Newtonsoft.Json;
using Ninject;
using Fenratro.Data.Converter;
using Fenratro.Manager;

namespace Fenratro.Data
{
    public class GameData
    {
        /// <summary>
        /// Needs an IDataProvider bound in the kernel that holds the CharacterInfo row in0101 and
        /// the CharacterExterior rows in0101 and in0115. Round.StartNewGame runs before
        /// AutoSaveTotalTime copies the round's total time, so that copy sees the started round.
        /// </summary>
        public static GameData GetDefault(IKernel kernel)
        {
            GameData data = new GameData();
            data.GameVersion = GameConfig.GameVersion;
            // The player's entry is the only CommunityData created with true; every other listed
            // id gets false.
            data.Community.Add(GameConfig.Player, new CommunityData(true));
            data.Community.Add("in0102", new CommunityData(false));
            data.Community.Add("in0106", new CommunityData(false));
            data.Community.Add("in0103", new CommunityData(false));
            data.Community.Add("in0107", new CommunityData(false));
            data.Community.Add("in0105", new CommunityData(false));
            data.Community.Add("in0111", new CommunityData(false));
            data.Community.Add("in0104", new CommunityData(false));
            data.Community.Add("in0110", new CommunityData(false));
            data.Community.Add("in0109", new CommunityData(false));
            data.Community.Add("in0703", new CommunityData(false));
            data.Party.Add(GameConfig.Player);

            data.TotalTime = TimeSpan.Zero;
            data.StartTime = DateTime.Now;
            data.PlayerPostioion = Vector3.zero;
            data.PlayerForward = Vector3.zero;
            data.Round.StartNewGame();

            data.AutoSaveTotalTime = data.Round.TotalTime;

            IDataProvider gameDataProvider = kernel.Get<IDataProvider>();
            CharacterInfo info = gameDataProvider.Get<CharacterInfo>("in0101");
            CharacterInfoData player = new CharacterInfoData(info, GameConfig.Player);
            data.Character.Add(GameConfig.Player, player);
            //男主臉隨機取
            int maleFaceRand = UnityEngine.Random.Range(0, 100);
            if(maleFaceRand < 50)
            {
                CharacterExterior exterior = gameDataProvider.Get<CharacterExterior>("in0101");
                CharacterExteriorData exteriorData = new CharacterExteriorData(exterior);
                data.Exterior.Add(GameConfig.Player, exteriorData);
            }
            else
            {
                CharacterExterior exterior = gameDataProvider.Get<CharacterExterior>("in0115");
                CharacterExteriorData exteriorData = new CharacterExteriorData(exterior);
                data.Exterior.Add(GameConfig.Player, exteriorData);
            }

            return data;
        }

        [JsonIgnore]
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        public TimeSpan TotalTime { get; set; }

        /// <summary>
        /// StartTime is left out of both serializers, while TotalTime above is kept.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public DateTime StartTime { get; set; }

        [IgnoreMember]
        [JsonIgnore]
        public Texture2D Picture { get; set; }

        /// <summary>
        /// 前一張地圖編號
        /// 切換時不需要保存
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string PreMapId { get; set; }

        /// <summary>
        /// 目前地圖編號
        /// </summary>
        public string MapId { get; set; }

        /// <summary>
        /// The old MapId must be copied into PreMapId before it is overwritten. Calling this twice
        /// with the same id leaves both equal.
        /// </summary>
        public void SetMap(string id)
        {
            PreMapId = MapId;
            MapId = id;
        }

        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 PlayerPostioion { get; set; }

        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 PlayerForward { get; set; }

        public string GameVersion { get; set; } = string.Empty;

        public GameCameraData CameraData { get; set; } = new GameCameraData();
       
        public string MusicName { get; set; } = string.Empty;

        [JsonIgnore]
        [IgnoreMember]
        public bool InBattle { get; set; } = false;

        /// <summary>
        /// 整體數值
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public int Emotion
        {
            get 
            { 
                return emotion; 
            }
            set 
            { 
                // Any assignment through this property is clamped: 130 stores 100 and -5 stores 0.
                emotion = value; 
                emotion = Mathf.Clamp(emotion, 0, 100); 
            }
        }
        
        /// <summary>
        /// Static, so the size is shared by every GameData instance instead of belonging to one
        /// save.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public static Vector2 ScreenShotSize { get; set; } = Vector2.zero;
        
        [JsonIgnore]
        [IgnoreMember]
        public static string ScreenShot { get; set; } = null;

        [DisplayName("金錢")]
        public int Money { get; set; }

        public Inventory Inventory { get; set; } = new Inventory();

        /// <summary>
        /// Backing field for Emotion; it starts at 100. Being a public field, it can be written
        /// directly without the clamp.
        /// </summary>
        public int emotion = 100;

        [DisplayName("養成待機的ID")]
        public string NurturanceIdleId = "Ni0001";

        public Community Community { get; set; } = new Community();

        public Party Party { get; set; } = new Party();

        public FlagManager Flag { get; set; } = new FlagManager();

        public RoundManager Round { get; set; } = new RoundManager();

        public QuestManager Quest { get; set; } = new QuestManager();

        public CommissionManager Commission { get; set; } = new CommissionManager();

        public ElectiveManager Elective { get; set; } = new ElectiveManager();

        public NurturanceOrderManager NurturanceOrder { get; set; } = new NurturanceOrderManager();

        public CharacterInfoManager Character { get; set; } = new CharacterInfoManager();

        public CharacterExteriorManager Exterior { get; set; } = new CharacterExteriorManager();

        public CharacterBehaviourManager Behaviour { get; set; } = new CharacterBehaviourManager();

        public EventCubeManager EventCube { get; set; } = new EventCubeManager();

        public ReadBookManager ReadBookManager { get; set; } = new ReadBookManager();

        public AlchemyManager Alchemy { get; set; } = new AlchemyManager();

        public ForgeManager Forge { get; set; } = new ForgeManager();

        public ShopManager Shop { get; set; } = new ShopManager();

        public EvaluationManager Evaluation { get; set; } = new EvaluationManager();

        /// <summary>
        /// Seeded from the round's total time in GetDefault.
        /// </summary>
        public int AutoSaveTotalTime { get; set; }

        /// <summary>
        /// Set by RecordCameraInfo and cleared by every WriteCameraInfo call. It gates both the
        /// camera restore and the cinematic override.
        /// </summary>
        public bool IsRecord = false;

        public int mod_Difficulty { get; set; }

        /// <summary>
        /// Initializes the character manager first, then the behaviour manager.
        /// </summary>
        public void Initialize()
        {
            Character.Initialize();
            Behaviour.Initialize();
        }

        /// <summary>
        /// Resets only the clock and the player's position and facing; managers, money and map are
        /// left untouched.
        /// </summary>
        public void StartNewGame()
        {
            TotalTime = TimeSpan.Zero;
            StartTime = DateTime.Now;
            PlayerPostioion = Vector3.zero;
            PlayerForward = Vector3.zero;
        }

        private void NewPlayerData()
        {
        }

        private void NewCharacterData()
        {
        }

        /// <summary>
        /// Only LimitFollow mode is recorded. In any other mode, or with no main camera, IsRecord
        /// keeps its previous value.
        /// </summary>
        public void RecordCameraInfo()
        {
            Components.GameCamera camera = Game.MainCamera;
            if (camera != null)
            {
                switch (camera.Mode)
                {
                    case Components.GameCamera.CameraMode.LimitFollow:
                        CameraData.Record(camera);
                        IsRecord = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Restores only when a recording exists and no battle is running. IsRecord is cleared in
        /// every case, so a recording is applied at most once.
        /// </summary>
        public void WriteCameraInfo()
        {
            Components.GameCamera camera = Game.MainCamera;
            if (camera != null && IsRecord && !InBattle)
            {
                CameraData.Write(camera);
            }
            IsRecord = false;
        }

        /// <summary>
        /// Lets a cinematic replace the anchor and change time of a pending recording, so the next
        /// WriteCameraInfo restores those values. Without a recording the values are dropped.
        /// </summary>
        public void WriteCameraInfoInCinematic(Vector3 _anchorpoint, float _changetime)
        {
            if (IsRecord)
            {
                CameraData.AnchorPoint = _anchorpoint;
                CameraData.ChangeTime = _changetime;
            }
        }
    }
}
