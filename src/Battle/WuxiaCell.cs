/*
 * Hex-grid battle cell holding walkability, coordinate, move cost, occupant and exit or event
 * flags. It shows its state through a child Decal whose material Mark picks. BuildAndSetDirty must
 * run first to find that Decal; until then Mark does nothing. GetMoveCost uses the occupant and
 * the grid's zone-of-control check to add a 100 penalty.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Hexagon;
using Fenratro.Utility;

namespace Fenratro.Battle
{
    public class WuxiaCell : MonoBehaviour
    {
        [DisplayName("是否可以移動")]
        public bool Walkable = true;

        [DisplayName("六角坐標")]
        public HexCoord Coord;

        [DisplayName("移動消耗")]
        public int MoveCost = 1;

        [DisplayName("格子編號")]
        public int CellNumber
        {
            get
            {
                return Coord.Number;
            }
        }

        [DisplayName("五行單位")]
        public Element Element
        {
            get;
            set;
        }

        [DisplayName("是否顯示")]
        public bool InActive;

        public string Key
        {
            get
            {
                // A missing coordinate is replaced with (0,0) on read, so Key never fails on a
                // null Coord.
                if (Coord == null) Coord = new HexCoord(0, 0);
                return Coord.GetKey();
            }

        }

        private WuxiaUnit _unit;

        /// <summary>
        /// 站在這個格子的單位
        /// </summary>
        [DisplayName("站在這個格子的單位")]
        public WuxiaUnit Unit
        {
            get
            {
                return _unit;
            }
            set {
                _unit = value;
            }
        }

        private bool _isexit = false;

        /// <summary>
        /// Setting the flag calls Mark(Normal), which replaces any current mark such as a walk
        /// range with the normal look.
        /// </summary>
        public bool IsExit
        {
            get
            {
                return _isexit;
            }
            set
            {
                _isexit = value;
                Mark(CellMarkType.Normal);
            }
        }

        private bool _isevent = false;
        public bool IsEvent
        {
            get
            {
                return _isevent;
            }
            set
            {
                _isevent = value;
                Mark(CellMarkType.Normal);
            }
        }

        public Material Normal;
        public Material UnWalkable;
        public Material PutUnit;
        public Material WalkRange;
        public Material WalkPath;
        public Material Highlighted;
        public Material AbilityRange;
        public Material AbilityTarget;
        public Material Exit;
        public Material FactionPlayer;
        public Material FactionEnemy;
        public Material FactionSingle;

        DecalSystem.Decal Decal;

        // Use this for initialization
        public void Start()
        {
        }
        /// <summary>
        /// The last mark applied, which ResetGrid uses to apply that mark again.
        /// </summary>
        private CellMarkType type = CellMarkType.Normal;
        /// <summary>
        /// Returns before storing the type when there is no Decal, so the stored type stays as it
        /// was. In the Normal, WalkRange and default cases the exit material takes priority over
        /// the event material. Only the plain normal look follows GameConfig.IsShowNormalGrid;
        /// every other case leaves the decal visible.
        /// </summary>
        public virtual void Mark(CellMarkType type)
        {
            if (Decal == null) return;
            this.type = type;
            Decal.gameObject.SetActive(true);
            switch (type)
            {
                case CellMarkType.Normal:
                    if (_isexit)
                    {
                        Decal.ChangeMaterial(Exit);
                    }
                    else if (_isevent)
                    {
                        Decal.ChangeMaterial(AbilityTarget);
                    }
                    else
                    {
                        Decal.ChangeMaterial(Normal);
                        Decal.gameObject.SetActive(GameConfig.IsShowNormalGrid);
                    }
                    break;
                case CellMarkType.UnWalkable:
                    Decal.ChangeMaterial(UnWalkable);
                    break;
                case CellMarkType.PutUnit:
                    Decal.ChangeMaterial(PutUnit);
                    break;
                case CellMarkType.WalkRange:
                    if (_isexit)
                    {
                        Decal.ChangeMaterial(Exit);
                    }
                    else if (_isevent)
                    {
                        Decal.ChangeMaterial(AbilityTarget);
                    }
                    else Decal.ChangeMaterial(WalkRange);
                    break;
                case CellMarkType.WalkPath:
                    Decal.ChangeMaterial(WalkPath);
                    break;
                case CellMarkType.Highlighted:
                    Decal.ChangeMaterial(Highlighted);
                    break;
                case CellMarkType.AbilityRange:
                    Decal.ChangeMaterial(AbilityRange);
                    break;
                case CellMarkType.AbilityTarget:
                    Decal.ChangeMaterial(AbilityTarget);
                    break;
                // Chooses materials like Normal but does not hide the decal.
                default:
                    if (_isexit)
                    {
                        Decal.ChangeMaterial(Exit);
                    }
                    else if (_isevent)
                    {
                        Decal.ChangeMaterial(AbilityTarget);
                    }
                    else Decal.ChangeMaterial(Normal);
                    break;
            }
        }

        public virtual void UnMark()
        {
            Mark(CellMarkType.Normal);
        }
      
        /// <summary>
        /// With MoveCost 1: ignoring zone of control or Faction.None gives 1; a cell occupied by
        /// another faction gives 101; a free or friendly cell gives 101 if the grid reports zone of
        /// control for this faction, otherwise 1.
        /// </summary>
        public int GetMoveCost(Faction faction, bool ingoreZoc = false)
        {
            if (ingoreZoc || faction == Faction.None) return MoveCost;
            else if (CanCross(faction))
            {
                if (Grid.IsZoc(faction, this)) return MoveCost + 100;
                else return MoveCost;
            }

            else
            {
                return MoveCost + 100;
            }
        }

        

        /// <summary>
        /// True for Faction.None, an empty cell or a same-faction occupant.
        /// </summary>
        public bool CanCross(Faction faction)
        {
            if (faction == Faction.None) return true;
            else if (Unit != null) {
                return Unit.faction == faction;
            }
            else return true;   
        }

        /// <summary>
        /// Finds the child Decal, rebuilds it, then applies the stored mark again.
        /// </summary>
        public void BuildAndSetDirty()
        {
            Decal = GetComponentInChildren<DecalSystem.Decal>();
            if (Decal != null) Decal.BuildAndSetDirty();
            ResetGrid();
            
        }

        public WuxiaBattleGrid Grid;

        [ContextMenu("CloseNormal")]
        public void ResetGrid()
        {
            Mark(type);
        }

        /// <summary>
        /// Sets the highlight material directly without changing the stored type, so a later
        /// ResetGrid brings back the earlier mark.
        /// </summary>
        [ContextMenu("c1")]
        public void BuildAndHighlight()
        {
            BuildAndSetDirty();
            if (Decal != null) Decal.ChangeMaterial(Highlighted);
        }
    }
}
