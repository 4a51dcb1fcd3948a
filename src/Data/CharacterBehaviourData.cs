/*
 * Holds editable character placement data and animation name tables, and reports every real value
 * change by property name. CharacterBehaviourData is built from a CharacterBehaviour by its
 * constructor, and Revert later copies a subset of that same object's members back in. Each setter
 * compares the incoming value with the stored one and returns early on a match, so notifications
 * fire only on change. AnimationMapping keeps one animation name per action, ordered as columns
 * for FileHelpers. It enumerates those actions as (lowercase key, value) pairs for lookup by key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using UnityEngine;
using MessagePack;
using FileHelpers;
using Fenratro.Utility;
using Fenratro.Flow;

namespace Fenratro.Data {

    /// <summary>
    /// Each setter stores its value and passes its own property name to NotifyPropertyChanged,
    /// which comes from the PropertyChangedHandler base. The six members marked JsonIgnore and
    /// IgnoreMember are skipped by Newtonsoft.Json and MessagePack serialization. Revert copies
    /// exactly those six members from a CharacterBehaviour, so calling it after loading fills in
    /// what serialization leaves at default.
    /// </summary>
    public class CharacterBehaviourData : PropertyChangedHandler, ICharacterBehaviourData, IRecoverable<CharacterBehaviour>
    {
        /// <summary>
        /// Backing fields start as null, zero vectors, false or the enum's zero value. A first
        /// assignment equal to these defaults, such as a null string or Vector3.zero, therefore
        /// raises no notification.
        /// </summary>
        private string m_Id;
        private Vector3 m_Position;
        private Vector3 m_Forward;
        private string m_TalkId;
        private string m_Animation;
        private string m_SchedulerId;
        private bool m_IsTun;
        private ClickType m_ClickType;
        private string m_Remarks;

        private BaseFlowGraph m_InteractiveEvent;

        private BaseFlowGraph m_CreateCondition;

        private BaseFlowGraph m_AppearCondition;

        /// <summary>
        /// Leaves every backing field at its default, so the ignored members stay null or default
        /// until Revert or the setters assign them.
        /// </summary>
        public CharacterBehaviourData() {
        }

        /// <summary>
        /// Assigns through the public setters rather than the fields, so each value that differs
        /// from its default raises a notification during construction.
        /// </summary>
        public CharacterBehaviourData(CharacterBehaviour item) {
            Id                = item.Id;
            Position          = item.Position;
            // Turns the Euler angles in degrees into a facing direction by rotating world forward
            // (0,0,1). For example, Rotation (0,90,0) gives (1,0,0), and (0,180,0) gives (0,0,-1).
            // A rotation keeps the vector at length one, so normalized only removes float drift.
            Forward = (Quaternion.Euler(item.Rotation) * Vector3.forward).normalized;
            Animation         = item.Animation;
            SchedulerId       = item.SchedulerId;
            TalkId            = item.TalkId;
            // The source member IsTuen feeds IsTurn, which is stored in m_IsTun.
            IsTurn              = item.IsTuen;
            ClickType         = item.ClickType;
            // Remarks takes its value from the behaviour's InteractiveName, not from a member
            // named Remarks.
            Remarks           = item.InteractiveName;
            InteractiveEvent  = item.InteractiveEvent;
            CreateCondition   = item.CreateCondition;
            AppearCondition   = item.AppearCondition;
        }

        /// <summary>
        /// Leaves Position, Forward, TalkId, Animation, SchedulerId and IsTurn untouched, so a
        /// value already loaded or edited for those survives the call. Each assignment goes through
        /// its setter and notifies only when the value changes.
        /// </summary>
        public void Revert( CharacterBehaviour item ) {
            Id    = item.Id;
            ClickType = item.ClickType;
            Remarks = item.InteractiveName;
            InteractiveEvent = item.InteractiveEvent;
            CreateCondition = item.CreateCondition;
            AppearCondition = item.AppearCondition;
        }

        /// <summary>
        /// 角色 CSV Id
        /// </summary>
        [ JsonIgnore, IgnoreMember ]
        public string Id {
            get => m_Id;
            set {
                // The static string.Equals is an ordinal, null-safe comparison. Two nulls match
                // and return early, but null against an empty string counts as a change and
                // notifies.
                if ( string.Equals( m_Id, value ) )
                    return;
                m_Id = value;
                NotifyPropertyChanged( nameof( Id ) );
            }
        }

        /// <summary>
        /// 移動位置
        /// </summary>
        public Vector3 Position {
            get => m_Position;
            set {
                // Unity's Vector3 equality is approximate, so a change small enough to fall within
                // its tolerance is dropped. That assignment neither updates the field nor
                // notifies.
                if ( m_Position == value )
                    return;
                m_Position = value;
                NotifyPropertyChanged( nameof( Position ) );
            }
        }

        /// <summary>
        /// 出生時朝前向
        /// </summary>
        public Vector3 Forward {
            get => m_Forward;
            set {
                if ( m_Forward == value )
                    return;
                m_Forward = value;
                NotifyPropertyChanged( nameof( Forward ) );
            }
        }

        /// <summary>
        /// 對話編號
        /// </summary>
        public string TalkId {
            get => m_TalkId;
            set {
                if ( string.Equals( m_TalkId, value ) )
                    return;
                m_TalkId = value;
                NotifyPropertyChanged( nameof( TalkId ) );
            }
        }
        
        /// <summary>
        /// 常駐動畫
        /// </summary>
        public string Animation {
            get => m_Animation;
            set {
                // On strings, == compares values ordinally just like string.Equals, so this early
                // return behaves the same as in the other string setters.
                if ( m_Animation == value )
                    return;
                m_Animation = value;
                NotifyPropertyChanged( nameof( Animation ) );
            }
        }

        /// <summary>
        /// 行程表(預留)
        /// </summary>
        public string SchedulerId {
            get => m_SchedulerId;
            set {
                if ( m_SchedulerId == value )
                    return;
                m_SchedulerId = value;
                NotifyPropertyChanged( nameof( SchedulerId ) );
            }
        }

        /// <summary>
        /// Has no ignore attributes, so it is left to the serializers' default handling along with
        /// Position, Forward, TalkId, Animation and SchedulerId.
        /// </summary>
        public bool IsTurn {
            get => m_IsTun;
            set {
                if ( m_IsTun == value )
                    return;
                m_IsTun = value;
                NotifyPropertyChanged( nameof( IsTurn ) );
            }
        }

        /// <summary>
        /// Excluded from JSON and MessagePack, so after loading it keeps the enum's zero value
        /// until Revert or the constructor assigns it.
        /// </summary>
        [ JsonIgnore, IgnoreMember ]
        public ClickType ClickType {
            get => m_ClickType;
            set {
                if ( m_ClickType == value )
                    return;
                m_ClickType = value;
                NotifyPropertyChanged( nameof( ClickType ) );
            }
        }

        /// <summary>
        /// UI顯示名字(地標)
        /// </summary>
        [JsonIgnore, IgnoreMember]
        public string Remarks {
            get => m_Remarks;
            set {
                if ( string.Equals(m_Remarks,value) )
                    return;
                m_Remarks = value;
                NotifyPropertyChanged( nameof( Remarks ) );
            }
        }

        /// <summary>
        /// 開始互動事件
        /// </summary>
        [ JsonIgnore, IgnoreMember ]
        public BaseFlowGraph InteractiveEvent {
            get => m_InteractiveEvent;
            set {
                // Compared with ==, so assigning the same graph instance again returns early, and
                // assigning null over a set graph notifies once.
                if ( m_InteractiveEvent == value )
                    return;
                m_InteractiveEvent = value;
                NotifyPropertyChanged( nameof( InteractiveEvent ) );
            }
        }

        /// <summary>
        /// 创建角色图
        /// </summary>
        [ JsonIgnore, IgnoreMember ]
        public BaseFlowGraph CreateCondition {
            get => m_CreateCondition;
            set {
                if ( m_CreateCondition == value )
                    return;
                m_CreateCondition = value;
                NotifyPropertyChanged( nameof( CreateCondition ) );
            }
        }

        /// <summary>
        /// 出现流程图
        /// </summary>
        [ JsonIgnore, IgnoreMember ]
        public BaseFlowGraph AppearCondition {
            get => m_AppearCondition;
            set {
                if ( m_AppearCondition == value )
                    return;
                m_AppearCondition = value;
                NotifyPropertyChanged( nameof( AppearCondition ) );
            }
        }
    }

    /// <summary>
    /// 動畫名稱對應
    /// </summary>
    public class AnimationMapping : Item, IEnumerable<(string, string)> {
        /// <summary>
        /// FieldOrder values rise in the same order as the columns: Name 10, Description 15, then
        /// each action from Stand 20 through Buffer 180. The gaps between values let a new column
        /// be placed between existing ones without renumbering. Each property repeats its field's
        /// value, so both attributes agree on the order.
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 10 )]
        private string m_Name;
        [FileHelpers.FieldOrderAttribute( 15 )]
        private string m_Description;

        [FileHelpers.FieldOrderAttribute( 20 )]
        private string m_Stand;
        [FileHelpers.FieldOrderAttribute( 30 )]
        private string m_Walk;
        [FileHelpers.FieldOrderAttribute( 31 )]
        private string m_BeginWalk;
        [FileHelpers.FieldOrderAttribute( 32 )]
        private string m_EndWalk;
        [FileHelpers.FieldOrderAttribute( 40 )]
        private string m_Run;
        /// <summary>
        /// The jump from 40 to 100 splits the movement actions from the idle, hit, defence and buff
        /// actions that follow. Column order depends only on ascending values, so the size of the
        /// jump has no other effect.
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 100 )]
        private string m_Idle;
        [FileHelpers.FieldOrderAttribute( 110 )]
        private string m_Move;
        [FileHelpers.FieldOrderAttribute( 120 )]
        private string m_Hurt;
        [FileHelpers.FieldOrderAttribute( 130 )]
        private string m_BigHurt;
        [FileHelpers.FieldOrderAttribute( 140 )]
        private string m_Daze;
        [FileHelpers.FieldOrderAttribute( 150 )]
        private string m_Dodge;
        [FileHelpers.FieldOrderAttribute( 160 )]
        private string m_Die;
        [FileHelpers.FieldOrderAttribute( 170 )]
        private string m_Block;
        [FileHelpers.FieldOrderAttribute( 180 )]
        private string m_Buffer;

        /// <summary>
        /// 名稱
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 10 ), DisplayName( "名稱" )]
        public string Name {
            get => m_Name;
            set {
                // The setters of this type follow the same early-return pattern but call
                // OnPropertyChanged from the Item base rather than NotifyPropertyChanged.
                if ( string.Equals( m_Name, value ) ) return;
                m_Name = value;
                OnPropertyChanged( nameof( Name ) );
            }
        }

        /// <summary>
        /// 備註
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 15 ), DisplayName( "備註" )]
        public string Description {
            get => m_Description;
            set {
                if ( string.Equals( m_Description, value ) ) return;
                m_Description = value;
                OnPropertyChanged( nameof( Description ) );
            }
        }

        /// <summary>
        /// Stand：站立動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 20 ), DisplayName( "站立動作" )]
        public string Stand {
            get => m_Stand;
            set {
                if ( string.Equals( m_Stand, value ) ) return;
                m_Stand = value;
                OnPropertyChanged( nameof( Stand ) );
            }
        }

        /// <summary>
        /// Walk：走路動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 30 ), DisplayName( "走路動作" )]
        public string Walk {
            get => m_Walk;
            set {
                if ( string.Equals( m_Walk, value ) ) return;
                m_Walk = value;
                OnPropertyChanged( nameof( Walk ) );
            }
        }

        /// <summary>
        /// BeginWalk：開始走路動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 31 ), DisplayName( "開始走路動作" )]
        public string BeginWalk {
            get => m_BeginWalk;
            set {
                if ( string.Equals( m_BeginWalk, value ) ) return;
                m_BeginWalk = value;
                OnPropertyChanged( nameof( BeginWalk ) );
            }
        }

        /// <summary>
        /// EndWalk：結束走路動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 32 ), DisplayName( "結束走路動作" )]
        public string EndWalk {
            get => m_EndWalk;
            set {
                if ( string.Equals( m_EndWalk, value ) ) return;
                m_EndWalk = value;
                OnPropertyChanged( nameof( EndWalk ) );
            }
        }

        /// <summary>
        /// Run：跑步動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 40 ), DisplayName( "跑步動作" )]
        public string Run {
            get => m_Run;
            set {
                if ( string.Equals( m_Run, value ) ) return;
                m_Run = value;
                OnPropertyChanged( nameof( Run ) );
            }
        }

        /// <summary>
        /// Idle：待機動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 100 ), DisplayName( "待機動作" )]
        public string Idle {
            get => m_Idle;
            set {
                if ( string.Equals( m_Idle, value ) ) return;
                m_Idle = value;
                OnPropertyChanged( nameof( Idle ) );
            }
        }

        /// <summary>
        /// Move：移動動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 110 ), DisplayName( "移動動作" )]
        public string Move {
            get => m_Move;
            set {
                if ( string.Equals( m_Move, value ) ) return;
                m_Move = value;
                OnPropertyChanged( nameof( Move ) );
            }
        }

        /// <summary>
        /// Hurt：受傷動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 120 ), DisplayName( "受傷動作" )]
        public string Hurt {
            get => m_Hurt;
            set {
                if ( string.Equals( m_Hurt, value ) ) return;
                m_Hurt = value;
                OnPropertyChanged( nameof( Hurt ) );
            }
        }

        /// <summary>
        /// BigHurt：大受傷動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 130 ), DisplayName( "大受傷動作" )]
        public string BigHurt {
            get => m_BigHurt;
            set {
                if ( string.Equals( m_BigHurt, value ) ) return;
                m_BigHurt = value;
                OnPropertyChanged( nameof( BigHurt ) );
            }
        }

        /// <summary>
        /// Daze：暈眩動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 140 ), DisplayName( "暈眩動作" )]
        public string Daze {
            get => m_Daze;
            set {
                if ( string.Equals( m_Daze, value ) ) return;
                m_Daze = value;
                OnPropertyChanged( nameof( Daze ) );
            }
        }

        /// <summary>
        /// Dodge：閃避動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 150 ), DisplayName( "閃避動作" )]
        public string Dodge {
            get => m_Dodge;
            set {
                if ( string.Equals( m_Dodge, value ) ) return;
                m_Dodge = value;
                OnPropertyChanged( nameof( Dodge ) );
            }
        }

        /// <summary>
        /// Die：死亡動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 160 ), DisplayName( "死亡動作" )]
        public string Die {
            get => m_Die;
            set {
                if ( string.Equals( m_Die, value ) ) return;
                m_Die = value;
                OnPropertyChanged( nameof( Die ) );
            }
        }

        /// <summary>
        /// Block ：格檔、招架動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 170 ), DisplayName( "格檔、招架動作" )]
        public string Block {
            get => m_Block;
            set {
                if ( string.Equals( m_Block, value ) ) return;
                m_Block = value;
                OnPropertyChanged( nameof( Block ) );
            }
        }

        /// <summary>
        /// Buffer：增益動作<para/>
        /// </summary>
        [FileHelpers.FieldOrderAttribute( 180 ), DisplayName( "增益動作" )]
        public string Buffer {
            get => m_Buffer;
            set {
                if ( string.Equals( m_Buffer, value ) ) return;
                m_Buffer = value;
                OnPropertyChanged( nameof( Buffer ) );
            }
        }

        /// <summary>
        /// Yields fourteen pairs in a fixed order from Stand to Buffer, leaving out Name and
        /// Description. The iterator reads each property only when its pair is reached, so a value
        /// changed during a foreach shows up in later pairs. Null names are yielded as they are, so
        /// a caller building a lookup must handle empty entries.
        /// </summary>
        public IEnumerator<(string, string)> GetEnumerator() {
            // ToLower uses the current culture to turn the property name into the key. For
            // example, BeginWalk becomes "beginwalk" and BigHurt becomes "bighurt", so callers
            // must look up lowercase keys.
            yield return ( nameof(Stand).ToLower(), Stand );
            yield return ( nameof(Walk).ToLower(), Walk );
            yield return ( nameof(BeginWalk).ToLower(), BeginWalk );
            yield return ( nameof(EndWalk).ToLower(), EndWalk );
            yield return ( nameof(Run).ToLower(), Run );
            yield return ( nameof(Idle).ToLower(), Idle );
            yield return ( nameof(Move).ToLower(), Move );
            yield return ( nameof(Hurt).ToLower(), Hurt );
            yield return ( nameof(BigHurt).ToLower(), BigHurt );
            yield return ( nameof(Daze).ToLower(), Daze );
            yield return ( nameof(Dodge).ToLower(), Dodge );
            yield return ( nameof(Die).ToLower(), Die );
            yield return ( nameof(Block).ToLower(), Block );
            yield return ( nameof(Buffer).ToLower(), Buffer );
        }

        /// <summary>
        /// Lets non-generic code such as LINQ casts or older APIs enumerate the same fourteen pairs
        /// in the same order, each boxed as an object.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
