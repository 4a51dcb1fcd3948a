/*
 * Describes a placeable interactive cube as a tab-delimited FileHelpers record. It holds transform
 * and collider settings, terrain and trigger flags, a click type and remarks. It also holds the
 * height of its interaction prompt and three BaseFlowGraph values: the interaction event and the
 * create and appear conditions. Vector3 columns pass through Vector3Converter and graph columns
 * through BaseFlowGraphConverter. Every property sets its private field only when == reports a
 * difference, then raises OnPropertyChanged.
 */
using Fenratro.Data.Converter;
using FileHelpers;
using Fenratro.Flow;
using UnityEngine;

namespace Fenratro.Data
{
    [DelimitedRecord("\t")]
    public class EventCube : Item
    {
        #region Transform

        /// <summary>
        /// 名稱
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("名稱")]
        public string Name { get => mName; set { if (mName == value) return; mName = value; OnPropertyChanged(nameof(Name)); } }


        /// <summary>
        /// Prefab名稱
        /// </summary>
        [DisplayName("Prefab名稱")]
        [FieldOrder(20)]
        public string PrefabName { get => mPrefabName; set { if (mPrefabName == value) return; mPrefabName = value; OnPropertyChanged(nameof(PrefabName)); } }

        /// <summary>
        /// 位置
        /// </summary>
        [FieldOrder(40)]
        [DisplayName("位置")]
        [FieldConverter(typeof(Vector3Converter))]
        public Vector3 Position { get => mPosition; set { if (mPosition == value) return; mPosition = value; OnPropertyChanged(nameof(Position)); } }


        /// <summary>
        /// 旋轉值
        /// </summary>
        [DisplayName("旋轉值")]
        [FieldOrder(50)]
        [FieldConverter(typeof(Vector3Converter))]
        public Vector3 Rotation { get => mRotation; set { if (mRotation == value) return; mRotation = value; OnPropertyChanged(nameof(Rotation)); } }

        /// <summary>
        /// 物件大小
        /// </summary>
        [DisplayName("物件大小")]
        [FieldOrder(60)]
        [FieldConverter(typeof(Vector3Converter))]

        public Vector3 Scale { get => mScale; set { if (mScale == value) return; mScale = value; OnPropertyChanged(nameof(Scale)); } }

        /// <summary>
        /// 碰撞體大小
        /// </summary>
        [DisplayName("碰撞體大小")]
        [FieldOrder(70)]
        [FieldConverter(typeof(Vector3Converter))]
        public Vector3 ColliderSize { get => mColliderSize; set { if (mColliderSize == value) return; mColliderSize = value; OnPropertyChanged(nameof(ColliderSize)); } }

        /// <summary>
        /// EventCube是否強制壓到地上
        /// </summary>
        [DisplayName("EventCube是否強制壓到地上")]
        [FieldOrder(200)]
        public bool IsOnTerrain { get => mIsOnTerrain; set { if (mIsOnTerrain == value) return; mIsOnTerrain = value; OnPropertyChanged(nameof(IsOnTerrain)); } }

        /// <summary>
        /// EventCube是否為觸發器
        /// </summary>
        [DisplayName("EventCube是否為觸發器")]
        [FieldOrder(210)]
        public bool IsTrigger { get => mIsTrigger; set { if (mIsTrigger == value) return; mIsTrigger = value; OnPropertyChanged(nameof(IsTrigger)); } }

        /// <summary>
        /// Column order follows FieldOrder numbers, not declaration order. These fields are listed
        /// out of sequence yet map to columns 10, 20, 40, 50, 60, 70, 200 and 210, then 1000
        /// through 2100.
        /// </summary>
        [FieldOrder(200)]
        private bool mIsOnTerrain = false;
        /// <summary>
        /// Name and PrefabName start as empty strings; their setters' == compares string contents
        /// ordinally.
        /// </summary>
        [FieldOrder(10)]
        private string mName = string.Empty;
        [FieldOrder(20)]
        private string mPrefabName = string.Empty;
        /// <summary>
        /// Unity's Vector3 == treats nearly equal vectors as equal. The Position, Rotation, Scale
        /// and ColliderSize setters therefore ignore a change below that tolerance and keep the old
        /// value without notifying.
        /// </summary>
        [FieldOrder(40), FieldConverter(typeof(Vector3Converter))]
        private Vector3 mPosition = Vector3.zero;
        [FieldOrder(50), FieldConverter(typeof(Vector3Converter))]
        private Vector3 mRotation = Vector3.zero;
        /// <summary>
        /// Scale and ColliderSize start at one, so a new cube is unit sized, while Position and
        /// Rotation start at zero.
        /// </summary>
        [FieldOrder(60), FieldConverter(typeof(Vector3Converter))]
        private Vector3 mScale = Vector3.one;
        [FieldOrder(70), FieldConverter(typeof(Vector3Converter))]
        private Vector3 mColliderSize = Vector3.one;
        /// <summary>
        /// A new cube is a trigger by default, while IsOnTerrain starts false.
        /// </summary>
        [FieldOrder(210)]
        private bool mIsTrigger = true;
        #endregion


        /// <summary>
        /// With no initializer, ClickType starts at the enum's zero value;
        /// EnumConverter&lt;ClickType&gt; maps the column text.
        /// </summary>
        [FieldOrder(1000), FieldConverter(typeof(EnumConverter<ClickType>))]
        private ClickType mClickType;
        /// <summary>
        /// 點擊的類型
        /// </summary>
        [DisplayName("點擊的類型")]
        [FieldOrder(1000)]
        [FieldConverter(typeof(EnumConverter<ClickType>))]
        public ClickType ClickType { get => mClickType; set { if (mClickType == value) return; mClickType = value; OnPropertyChanged(nameof(ClickType)); } }

        /// <summary>
        /// Remarks starts as an empty string, unlike the three graph fields, which stay null until
        /// assigned.
        /// </summary>
        [FieldOrder(1100)]
        private string mRemarks = string.Empty;

        /// <summary>
        /// 備註(互動用)
        /// </summary>
        [DisplayName("備註(互動用)")]
        [FieldOrder(1100)]
        public string Remarks { get => mRemarks; set { if (mRemarks == value) return; mRemarks = value; OnPropertyChanged(nameof(Remarks)); } }


        /// <summary>
        /// InteractiveHeight defaults to 0.5. As a float compared with ==, an assigned NaN always
        /// notifies.
        /// </summary>
        [FieldOrder(1200)]
        private float mInteractiveHeight = 0.5f;
        /// <summary>
        /// 互動介面出現高度
        /// </summary>
        [DisplayName("互動介面出現高度")]
        [FieldOrder(1200)]
        public float InteractiveHeight { get => mInteractiveHeight; set { if (mInteractiveHeight == value) return; mInteractiveHeight = value; OnPropertyChanged(nameof(InteractiveHeight)); } }

        /// <summary>
        /// The interaction graph and both condition graphs each occupy one column, written and read
        /// through BaseFlowGraphConverter.
        /// </summary>
        [FieldOrder(1300), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph mInteractiveEvent;
        /// <summary>
        /// 互動事件
        /// </summary>
        [DisplayName("互動事件")]
        [FieldOrder(1300)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph InteractiveEvent { get => mInteractiveEvent; set { if (mInteractiveEvent == value) return; mInteractiveEvent = value; OnPropertyChanged(nameof(InteractiveEvent)); } }


        /// <summary>
        /// CreateCondition at 2000 and AppearCondition at 2100 are the last columns; a column meant
        /// to follow them needs an order above 2100.
        /// </summary>
        [FieldOrder(2000), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph mCreateCondition;
        /// <summary>
        /// 生成條件
        /// </summary>
        [DisplayName("生成條件")]
        [FieldOrder(2000)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph CreateCondition { get => mCreateCondition; set { if (mCreateCondition == value) return; mCreateCondition = value; OnPropertyChanged(nameof(CreateCondition)); } }

        /// <summary>
        /// Graph setters compare with ==, so whether a distinct but equivalent graph notifies
        /// depends on how BaseFlowGraph defines equality.
        /// </summary>
        [FieldOrder(2100), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph mAppearCondition;
        /// <summary>
        /// 出現條件
        /// </summary>
        [DisplayName("出現條件")]
        [FieldOrder(2100)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph AppearCondition { get => mAppearCondition; set { if (mAppearCondition == value) return; mAppearCondition = value; OnPropertyChanged(nameof(AppearCondition)); } }    
    }
}
