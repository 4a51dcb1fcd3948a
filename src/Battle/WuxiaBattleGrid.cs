/*
 * Builds and queries a hexagonal battle grid made of cell objects in a Unity scene. Cells come
 * either from a full hexagon of radius GridRange or from saved map data. Each is placed by
 * converting its cube coordinate to a local XZ position and is stored in HexInfoList under its
 * coordinate key. Map-based generation then snaps cells to terrain across successive awaits while
 * IsGenerating stays true. Every query (neighbours, lines, rings, cones, movement areas, paths,
 * push and catch cells, zone of control) reads HexInfoList, so a coordinate missing from it counts
 * as off the map.
 */
using Fenratro.Data;
using Fenratro.Hexagon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fenratro.Battle
{
    /// <summary>
    /// 戰棋網格設定
    /// </summary>
    public class WuxiaBattleGrid : WuxiaBattleBase, IWuxiaBattleGrid
    {
        /// <summary>
        /// Overwritten with the map's remark on every GenerateGrid(map) call.
        /// </summary>
        public string remark = string.Empty;
        public string MapID;
        /// <summary>
        /// 佈局格式
        /// </summary>
        public LayoutType layouttype = LayoutType.layout_pointy;
        /// <summary>
        /// 網格預製物
        /// </summary>
        public GameObject HexagonPrefab;
        /// <summary>
        /// 網格資訊列表
        /// Key : "X,Y,Z"
        /// </summary>
        public Dictionary<string, WuxiaCell> HexInfoList { get; private set; } = new Dictionary<string, WuxiaCell>();
        /// <summary>
        /// 用於測試直接將已經生成的格子框格進行佈局
        /// </summary>
        [HideInInspector]
        public List<GameObject> UsedFrames = new List<GameObject>();
        /// <summary>
        ///  用於測試新增格子的框格
        /// </summary>
        [HideInInspector]
        public List<GameObject> UnUsedFrames = new List<GameObject>();
        /// <summary>
        /// 世界半徑(Range Map 上一個世界，一個世界的中心是，描製的中心)
        /// </summary>
        public int GridRange;
        /// <summary>
        /// Passed to every HexToPixel and PixelToHex call. Changing it after cells are placed makes
        /// click and position lookups disagree with where the cells sit.
        /// </summary>
        public float HexSize;
        /// <summary>
        /// Reset to the origin before map generation, then moved and rotated to the map's stored
        /// position and angles.
        /// </summary>
        public Transform Parent;
        /// <summary>
        /// Holds the cell objects. CelarGrid destroys every child of it, and ReSearchCell reads a
        /// WuxiaCell from every child, so each child is expected to carry one.
        /// </summary>
        public Transform Grid;
        public string DeleteHex = string.Empty;
        /// <summary>
        /// 是否正在生成格子
        /// </summary>
        public bool IsGenerating { get; private set; } = false;
        /// <summary>
        /// 取得六角冪件的佈局用的Orientation
        /// </summary>
        public HexOrientation _orientation
        {
            // Turns the layout enum into the orientation object used for hex/pixel conversion and
            // cell rotation. Any value outside the two cases, such as an out-of-range number cast
            // from map data, falls back to flat.
            get
            {
                switch (layouttype)
                {
                    case LayoutType.layout_flat:
                        return HexOrientation.layout_flat;
                    case LayoutType.layout_pointy:
                        return HexOrientation.layout_pointy;
                }
                return HexOrientation.layout_flat;
            }
        }

        /// <summary>
        /// 生成規定範圍半徑內的單位格
        /// </summary>
        public void GenerateGrid()
        {
            // Clearing first also empties the dictionary and drops the GetAllCell cache.
            CelarGrid();
            int index = 0;
            // Walks every cube coordinate within GridRange, with z = -x - y. For GridRange 1: x=-1
            // gives y 0..1, x=0 gives y -1..1, x=1 gives y -1..0. That is 7 cells; in general
            // 3R(R+1)+1.
            for (int x = -GridRange; x <= GridRange; x++)
            {
                int y1 = Mathf.Max(-GridRange, -x - GridRange);
                int y2 = Mathf.Min(GridRange, -x + GridRange);
                for (int y = y1; y <= y2; y++)
                {
                    // The key is built by hand as "x,y,z". Later lookups go through coord.Key and
                    // NeighborKey, which must produce the same text for these cells to be found.
                    var k = x + "," + y + "," + (-x - y);
                    //Check 有無重複的Key
                    if (HexInfoList.ContainsKey(k)) continue;
                    //Inis data
                    HexCoord Cord = new HexCoord(x, y, (-x - y));
                    //Instance new GameObject
                    GameObject go = Instantiate(HexagonPrefab);
                    go.name = x + "," + y + "," + (-x - y);
                    // The running index is formatted to three digits, so the eighth cell gets " :
                    // Cell007". It only affects the object name.
                    go.name += string.Format(" : Cell{0:000}", index);
                    go.transform.SetParent(Grid, false);
                    // HexToPixel returns a 2D point whose y becomes the world Z on the ground
                    // plane. Each cell is then turned about Y by the orientation's hexangle.
                    var pixel = HexCoord.HexToPixel(Cord, Vector2.zero, _orientation, HexSize);
                    go.transform.localPosition = new Vector3(pixel.x, 0, pixel.y);
                    go.transform.localEulerAngles = new Vector3(0, _orientation.hexangle, 0);
                    //CheckGameObject
                    WuxiaCell map_gird_data = go.GetComponent<WuxiaCell>();
                    map_gird_data.Coord = Cord;
                    map_gird_data.Grid = this;
                    HexInfoList.Add(k, map_gird_data);
                    // Each cell is built right away here rather than through BuildAllCell, so
                    // there is no terrain snapping and IsGenerating is not touched.
                    map_gird_data.BuildAndSetDirty();//單獨生成時，也會有緩慢生成的問題
                    index++;
                }
            }
        }

        /// <summary>
        /// 使用BattleGridData 生成戰棋格子
        /// </summary>
        /// <param name="map"></param>
        public void GenerateGrid(Fenratro.Data.BattleGrid map)
        {
            // A null map returns before any state changes, leaving existing cells in place.
            if (map == null) return;
            // IsGenerating stays true until BuildAllCell finishes its last await, so callers
            // polling it also wait for terrain snapping.
            IsGenerating = true;
            CelarGrid();
            // The stored integer maps onto LayoutType: 0 is pointy and 1 is flat. Any other number
            // reaches the flat fallback in _orientation.
            layouttype = (LayoutType)map.LayoutType;
            remark = map.Remark;
            // The parent is zeroed while cells are laid out, and receives the map's placement only
            // after the loop.
            Parent.localPosition = Vector3.zero;
            Parent.localEulerAngles = Vector3.zero;
            // This check runs after clearing, so an invalid prefab leaves an empty grid with
            // IsGenerating reset to false.
            if (HexagonPrefab.GetComponent<WuxiaCell>() == null)
            {
                Debug.LogError("Invalid hexagon prefab provided");
                IsGenerating = false;
                return;
            }
            for (int i = 0; i < map.AllCells.Count; i++)
            {
                var cell = map.AllCells[i];
                //Instance new GameObject
                GameObject go = Instantiate(HexagonPrefab);
                go.transform.SetParent(Grid, false);
                go.transform.localPosition = cell.Pos;
                // The coordinate is rebuilt from the saved pair, and the position computed from it
                // replaces cell.Pos. Placement therefore follows the coordinate, not the stored
                // position.
                HexCoord cord = new HexCoord(cell.Coord);
                var pixel = HexCoord.HexToPixel(cord, Vector2.zero, _orientation, HexSize);
                go.transform.localPosition = new Vector3(pixel.x, 0, pixel.y);
                go.transform.localEulerAngles = new Vector3(0, _orientation.hexangle, 0);
                //CheckGameObject
                WuxiaCell wuxia_cell = go.GetComponent<WuxiaCell>();
                wuxia_cell.Coord = cord;
                wuxia_cell.Walkable = cell.Walkable;
                wuxia_cell.InActive = cell.InActive;
                wuxia_cell.Element = cell.Element;
                wuxia_cell.Grid = this;
                // The name combines the cell's key with the saved cell number, e.g. number 12
                // gives " : Cell012".
                go.name = wuxia_cell.Key;
                go.name += string.Format(" : Cell{0:000}", cell.CellNumber);
                // Dictionary.Add throws on a key already present. Two saved cells with the same
                // coordinate would stop the loop midway with IsGenerating still true.
                HexInfoList.Add(wuxia_cell.Key, wuxia_cell);
            }
            // The parent is placed before BuildAllCell so that terrain sampling uses the cells'
            // final world positions.
            Parent.localPosition = map.Position;
            Parent.localEulerAngles = map.EulerAngles;
            // BuildAllCell is async void and is not awaited, so this method returns while cells
            // are still being snapped; IsGenerating reports when it ends.
            BuildAllCell();
        }

        /// <summary>
        /// Packs a placed cell into saved form. Only X and Z of the coordinate are kept;
        /// GenerateGrid(map) turns that pair back into a HexCoord.
        /// </summary>
        public CellData ConverToCellData(WuxiaCell cell)
        {
            CellData result = new CellData();
            result.Pos = cell.transform.localPosition;
            result.Coord = new Vector2(cell.Coord.X, cell.Coord.Z);
            result.CellNumber = cell.CellNumber;
            result.Walkable = cell.Walkable;
            result.InActive = cell.InActive;
            result.Element = cell.Element;
            return result;
        }
        /// <summary>
        /// 新增或刪除戰棋格
        /// </summary>
        /// <param name="datalist">格子資料列表</param>
        /// <param name="local">點擊的本地座標</param>
        public void CreateOrDelete(List<CellData> datalist, Vector3 local)
        {
            // The click's X and Z are treated as the hex plane, matching how cells map pixel.y
            // onto Z.
            Vector2 local2d = new Vector2(local.x, local.z);
            //UNIT形式轉換成HexCoord形式
            //https://www.redblobgames.com/grids/hexagons/#pixel-to-hex
            HexCoord coord = HexCoord.PixelToHex(local2d, Vector2.zero, _orientation, HexSize);

            Debug.Log(local2d);
            // Acts as a toggle: an empty hex gets a new cell and a saved record, while an existing
            // one is destroyed and its record dropped.
            if (!HexInfoList.ContainsKey(coord.Key))
            {
                //Instance new GameObject
                GameObject go = Instantiate(HexagonPrefab);
                go.name = coord.X + "," + coord.Z + "," + coord.Y;
                // New cells are named with number 0, and their CellNumber is not assigned here.
                go.name += string.Format(" : Cell{0:000}", 0);
                go.transform.SetParent(Grid, false);
                var pixel = HexCoord.HexToPixel(coord, Vector2.zero, _orientation, HexSize);
                go.transform.localPosition = new Vector3(pixel.x, 0, pixel.y);
                go.transform.localEulerAngles = new Vector3(0, _orientation.hexangle, 0);
                //CheckGameObject
                WuxiaCell hex = go.GetComponent<WuxiaCell>();
                hex.Coord = coord;
                hex.Grid = this;
                HexInfoList.Add(coord.Key, hex);
                hex.BuildAndSetDirty();//單獨生成時，也會有緩慢生成的問題
                // The new cell's saved record is appended so the caller's list mirrors the grid.
                CellData c = ConverToCellData(hex);
                datalist.Add(c);
            }
            else
            {
                WuxiaCell cell = HexInfoList[coord.Key];
                // DestroyImmediate removes the object at once, which also works in edit mode where
                // deferred Destroy does not run. The dictionary entry is removed next so no lookup
                // returns the dead cell.
                DestroyImmediate(cell.gameObject);
                HexInfoList.Remove(coord.Key);
                // The saved record is matched by key, the same text used for the dictionary.
                var info = datalist.Find(c => c.GetKey() == coord.Key);
                datalist.Remove(info);
            }
        }
        /// <summary>
        /// 逐幀將格子貼齊地形並建立
        /// </summary>
        private async void BuildAllCell()
        {
            // The flag is raised again here, and lowered only after every cell has been processed.
            IsGenerating = true;
            foreach (var item in HexInfoList)
            {
                // Each cell's world position is replaced by the terrain point returned for it,
                // which is why the parent must already be placed.
                item.Value.transform.position = Utility.GameObjectOnTerrain.GetTerrainPoint(item.Value.transform.position);
                item.Value.BuildAndSetDirty();
                //提高生成速度(效果不明顯)
                //iTween 動畫也有此設定
                float realtimeSinceStartUp = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup < realtimeSinceStartUp + 0.001f)
                {
                    await 0.001f;
                }
            }
            IsGenerating = false;
        }

        #region 網格模型用

        /// <summary>
        ///	移除已生成的網格
        /// </summary>
        public void CelarGrid()
        {
            // Guards against a null dictionary before Clear is called.
            if (HexInfoList == null)
            {
                HexInfoList = new Dictionary<string, WuxiaCell>();
            }
            // Children are copied into a list first, because destroying them while enumerating the
            // Transform would change the set being iterated.
            List<GameObject> cells = new List<GameObject>();
            foreach (Transform cell in Grid)
            {
                cells.Add(cell.gameObject);
            }
            cells.ForEach(c => DestroyImmediate(c));
            HexInfoList.Clear();
            // Resets the cache so the next GetAllCell call rebuilds it from the new cells.
            AllCells = null;
        }

        /// <summary>
        /// 移除指定的戰棋網格
        /// </summary>
        /// <param name="tileNumber"></param>
        public void RemoveWuxiaCellByNumber(int tileNumber)
        {
            // An empty dictionary is refilled from Grid's children before searching.
            if (HexInfoList.Count == 0)
            {
                ReSearchCell();
            }
            // ToList takes a snapshot so entries can be removed inside the loop. Every cell
            // carrying the number is removed, not just the first.
            foreach (var item in HexInfoList.ToList())
            {
                if (item.Value.CellNumber == tileNumber)
                {
                    HexInfoList.Remove(item.Key);
                    DestroyImmediate(item.Value.gameObject);
                }
            }
        }
        /// <summary>
        /// 取得指定的戰棋網格
        /// </summary>
        /// <param name="tileNumber"></param>
        /// <returns></returns>
        public WuxiaCell GetWuxiaCellByNumber(int tileNumber)
        {
            // Returns the first match in dictionary enumeration order, or null when no cell
            // carries the number.
            if (HexInfoList.Count == 0)
            {
                ReSearchCell();
            }
            foreach (var item in HexInfoList)
            {
                if (item.Value.CellNumber == tileNumber)
                {
                    return item.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// 取得指定的戰棋網格
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public WuxiaCell this[int number]
        {
            get
            {
                // Same lookup as GetWuxiaCellByNumber, except that an occupied match is swapped
                // for the nearest free cell.
                if (HexInfoList.Count == 0)
                {
                    ReSearchCell();
                }
                WuxiaCell cell = null;
                foreach (var item in HexInfoList)
                {
                    if (item.Value.CellNumber == number)
                    {
                        cell = item.Value;
                        // An occupied cell is replaced by the breadth-first result of
                        // FindNearCellNoUnit, which can be null when no free cell is connected to
                        // it.
                        if(cell.Unit != null)
                        {
                            cell = FindNearCellNoUnit(cell);
                        }
                        break;
                    }
                }
                return cell;
            }
        }
        void ReSearchCell()
        {
            // Re-registers every child under its own key. Duplicate keys make Add throw, and a
            // child without WuxiaCell gives a null cell before its Key is read.
            foreach (Transform item in Grid)
            {
                var cell = item.GetComponent<WuxiaCell>();
                HexInfoList.Add(cell.Key, cell);
            }
        }
        /// <summary>
        /// 往六邊格 方向找第一個戰棋格
        /// </summary>
        /// <param name="target"> 目標六邊格</param>
        /// <param name="dirtion">方向</param>
        /// <param name="distance">找的距離(預設為一)</param>
        /// <returns></returns>
        public WuxiaCell FindDirtionFist(WuxiaCell target, HexDirtion dirtion, int distance)
        {
            // Steps 1..distance along one direction, skipping missing cells, and returns the first
            // unoccupied cell. If every existing cell is occupied, the last occupied one seen is
            // returned. Example with distance 3: step 1 missing, steps 2 and 3 occupied returns
            // step 3. A distance of 0 or less returns null.
            WuxiaCell result = null;
            for (int i = 1; i <= distance; i++)
            {
                var key = target.Coord.NeighborKey(dirtion, i);
                if (!HexInfoList.ContainsKey(key))
                {
                    continue;
                }
                result = HexInfoList[key];
                if (result.Unit != null)
                {
                    continue;
                }
                return result;
            }
            return result;
        }
        /// <summary>
        /// 找目標前方的戰棋格
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public WuxiaCell FindTargetFrontCell(WuxiaCell source, WuxiaCell target)
        {
            // Starts from target and walks in the direction Direction reports for source, for up
            // to the full hex distance between them.
            HexDirtion dirtion = target.Coord.Direction(source.Coord);
            int disntace = Fenratro.Hexagon.HexCoord.Distance(source.Coord, target.Coord);
            return FindDirtionFist(target, dirtion, disntace);
        }
        public WuxiaCell FindTargetBackCell(WuxiaCell source, WuxiaCell target)
        {
            HexDirtion dirtion = target.Coord.Direction(source.Coord);
            int disntace = Fenratro.Hexagon.HexCoord.Distance(source.Coord, target.Coord);
            // Adding 3 modulo 6 gives the opposite of the six directions, e.g. 1 becomes 4 and 4
            // becomes 1.
            HexDirtion backDirection = (HexDirtion)(((int)dirtion + 3) % 6);
            // Only the single cell directly behind the target is tried. If it is missing or
            // occupied, the front search is used instead.
            WuxiaCell result = FindDirtionFist(target, backDirection, 1);
            if (result != null && result.Unit == null)
                return result;
            else
            {
                return FindDirtionFist(target, dirtion, disntace);
            }
        }
        /// <summary>
        /// 搜尋能抓住防守者的格子
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        /// <returns></returns>
        public WuxiaCell FindCatchCell(WuxiaCell attacker, WuxiaCell defender)
        {
            // Searches outward from the attacker one step count at a time, up to the
            // attacker-defender distance. Only the six straight-line cells at each step are
            // sampled, not the whole ring.
            int disntace = Fenratro.Hexagon.HexCoord.Distance(attacker.Coord, defender.Coord);
            WuxiaCell result = null;
            for (int i = 1; i <= disntace; i++)
            {
                int distanceBetweenRadial = int.MaxValue;
                for (int direction = 0; direction < 6; direction++)
                {
                    var key = attacker.Coord.NeighborKey((HexDirtion)direction, i);
                    if (!HexInfoList.ContainsKey(key))
                    {
                        continue;
                    }
                    var sampleResult = HexInfoList[key];
                    if (!sampleResult.Walkable) continue;
                    if (sampleResult.Unit != null) continue;
                    // The strict comparison keeps the first direction on a tie. The best distance
                    // resets for each step count.
                    if (distanceBetweenRadial > Fenratro.Hexagon.HexCoord.Distance(sampleResult.Coord, defender.Coord))
                    {
                        distanceBetweenRadial = Fenratro.Hexagon.HexCoord.Distance(sampleResult.Coord, defender.Coord);
                        result = sampleResult;
                    }
                }
                // The first step count that yields any walkable, unoccupied cell wins, even if a
                // farther step would end closer to the defender.
                if (result != null) return result;
            }
            return null;
        }
        public WuxiaCell FindPushCell(WuxiaCell attacker, WuxiaCell defender, int dis)
        {
            var dir = defender.Coord.Direction(attacker.Coord);
            // Flipping the direction toward the attacker gives the direction pointing away from
            // it, which is the push direction.
            HexDirtion newDir = (HexDirtion)(((int)dir + 3) % 6);
            // The result starts at the defender, so a push blocked on its first step, or with dis
            // 0, leaves the defender in place.
            WuxiaCell result = defender;
            for (int i = 1; i <= dis; i++)
            {
                var key = defender.Coord.NeighborKey(newDir, i);
                if (!HexInfoList.ContainsKey(key))
                {
                    // 期望去得位置不存在, 沒有格子
                    break;
                }
                var sampleResult = HexInfoList[key];
                if (sampleResult.Unit != null)
                {
                    //有人擋住, 卡住了
                    break;
                }
                // Moves the landing cell forward one step at a time. It stops at the first missing
                // or occupied cell, e.g. dis 3 with step 2 occupied lands on step 1.
                result = sampleResult;
            }
            return result;
        }
        public WuxiaCell GetNeighborByDir(WuxiaCell cell_, int dir)
        {
            // dir is cast straight to HexDirtion, so it must be a valid direction index. A
            // neighbour off the grid returns null.
            HexCoord neightbor_coord = cell_.Coord.NeighborCoord((HexDirtion)dir);
            string key = neightbor_coord.GetKey();
            if (!HexInfoList.ContainsKey(key))
            {
                return null;
            }
            return HexInfoList[key];
        }
        public List<WuxiaCell> GetNeighbor(WuxiaCell cell_)
        {
            List<WuxiaCell> cell_list = new List<WuxiaCell>();
            // Collects up to six existing neighbours in direction order, without filtering for
            // walkability or units.
            for (int i = 0; i < 6; ++i)
            {
                HexCoord neightbor_coord = cell_.Coord.NeighborCoord((HexDirtion)i);
                string key = neightbor_coord.GetKey();
                if (!HexInfoList.ContainsKey(key))
                {
                    continue;
                }
                WuxiaCell plus_cell = HexInfoList[key];
                cell_list.Add(plus_cell);
            }
            return cell_list;
        }
        /// <summary>
        /// 找格子附近的格子
        /// </summary>
        /// <param name="cell_"></param>
        /// <param name="dis"></param>
        /// <returns></returns>
        public WuxiaCell FindUnitNearCell(WuxiaCell cell_, int dis = 1)
        {
            WuxiaCell result = null;
            // Scans step counts from 0 up to dis, checking each of the six directions in order. It
            // returns the first existing cell without a unit, and null if none is found.
            for (int i = 0; i <= dis; i++)
            {
                for (int direction = 0; direction < 6; direction++)
                {
                    var key = cell_.Coord.NeighborKey((HexDirtion)direction, i);
                    if (!HexInfoList.ContainsKey(key))
                    {
                        continue;
                    }
                    var sampleResult = HexInfoList[key];
                    if (sampleResult.Unit != null) continue;
                    result = sampleResult;
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// 找格子附近沒有單位的格子
        /// </summary>
        /// <param name="cell_"></param>
        /// <returns></returns>
        public WuxiaCell FindNearCellNoUnit(WuxiaCell cell_)
        {
            // Breadth-first search from the given cell over existing cells. The start cell itself
            // is never tested, and walkability is ignored.
            WuxiaCell first = cell_;
            Queue<WuxiaCell> SearchingCell = new Queue<WuxiaCell>();
            SearchingCell.Enqueue(first);
            HashSet<WuxiaCell> visited = new HashSet<WuxiaCell> { first };
            while (SearchingCell.Count != 0)
            {
                WuxiaCell now = SearchingCell.Dequeue();
                for (int direction = 0; direction < 6; direction++)
                {
                    var key = now.Coord.NeighborKey((HexDirtion)direction);
                    if (!HexInfoList.ContainsKey(key))
                    {
                        continue;
                    }
                    var sampleResult = HexInfoList[key];
                    // The first neighbour without a unit, in queue order, is returned, so nearer
                    // rings are always tried before farther ones.
                    if (sampleResult.Unit == null) return sampleResult;
                    // HashSet.Add returns false for a cell already seen, which stops occupied
                    // clusters from being queued twice or looping.
                    if (visited.Add(sampleResult)) SearchingCell.Enqueue(sampleResult);
                }
            }
            return null;
        }
        #region Astar Path Algorithm
        /// <summary>
        /// Best-first search from start_ to end_ that only enters walkable cells the faction can
        /// cross and that appear in range_. The result lists cells from end_ back to start_, both
        /// included.
        /// </summary>
        public List<WuxiaCell> GetWalkPath(WuxiaCell start_, WuxiaCell end_, List<WuxiaCell> range_, Faction faction)
        {
            //抽出起始與目標 FirstCell & TargetCell 進行搜尋 ( 會有每次都要查 Dictionty 的狀況(效能低落)，目前暫不做優化 )
            Utility.PriorityQueue<WuxiaCell> SearchingQueue = new Utility.PriorityQueue<WuxiaCell>();
            SearchingQueue.Enqueue(start_, 0);
            Dictionary<string, WuxiaCell> streams = new Dictionary<string, WuxiaCell>();
            // streams maps each discovered key to the cell it was reached from. It also serves as
            // the visited set, so a cell is queued at most once and never re-prioritised.
            streams.Add(start_.Key, null);//流的起始值, 表示走到此格子應從什麼格子來 (目前用來表達 Walkable 的格子)
            Dictionary<string, int> costSoFar = new Dictionary<string, int>();
            costSoFar.Add(start_.Key, 0);
            while (SearchingQueue.Count != 0)//先用廣度優先找出全部格子
            {
                WuxiaCell now = SearchingQueue.Dequeue();//從姓中抽出 target
                // The search stops as soon as the end cell is dequeued.
                if (end_.Key == now.Key)
                {
                    // 找到結束位置了
                    break;
                }
                //以 Grid:HexList 做為查詢基礎, 不達於 StreamGrid 做為查詢基礎
                //因為 崇複搜尋判斷的關係(if (!streams.ContainsKey(nextKey))), 即使走到障礙物進而回圈, 依然不會再次判斷
                for (int direction = 0; direction < 6; direction++)//計算每個待確認 targe 格子上下左右角四格的關係 (每一次迴圈往外推一格, 並但似乎沒有用到往外推一個迴圈)
                {
                    var nextKey = now.Coord.NeighborKey((HexDirtion)direction);
                    if (!HexInfoList.ContainsKey(nextKey))
                    {
                        continue;//先確認可走做表內有無障礙, 直接跳過就好
                    }
                    if (streams.ContainsKey(nextKey))
                    {
                        continue;//若 StreamGrid 已經走過這個以判斷過的格子, 則跳過
                    }
                    WuxiaCell sampleResult = HexInfoList[nextKey];
                    // The priority is the straight hex distance to end_ plus this cell's move cost
                    // for the faction.
                    int dis = Hexagon.HexCoord.Distance(end_.Coord, sampleResult.Coord);
                    if (!sampleResult.Walkable) continue;//地圖上加載的障礙物
                    if (start_ == sampleResult) continue;//檢查是否是自己
                    if (!sampleResult.CanCross(faction)) continue;//檢查是否可以通過
                    // range_ is a list, so this membership test scans it once per candidate.
                    if (!range_.Contains(sampleResult)) continue;//檢查是否超過移動範圍
                    if (!streams.ContainsKey(sampleResult.Key))
                    {
                        SearchingQueue.Enqueue(sampleResult, dis + sampleResult.GetMoveCost(faction,false));
                        streams.Add(sampleResult.Key, now);
                    }
                }
            }
            // Predecessors are followed back from end_. If end_ was never discovered, the loop
            // stops at once and the list holds only end_.
            WuxiaCell cell = end_;
            List<WuxiaCell> path_list = new List<WuxiaCell>();
            path_list.Add(cell);
            while (cell != start_)
            {
                if (!streams.ContainsKey(cell.Key))
                {
                    break;
                }
                cell = streams[cell.Key];
                path_list.Add(cell);
            }
            return path_list;
        }
        #endregion
        /// <summary>
        /// 檢查維傲格子是否在 單位六方格 60度的扇形區域中
        /// </summary>
        /// <param name="center">單位所座六方格</param>
        /// <param name="target">維傲格子</param>
        /// <param name="range">要搜尋的範圍</param>
        /// <returns></returns>
        public bool CheckInCone60Range(WuxiaCell center, WuxiaCell target, int range)
        {
            //計算距離: 超過距離: 回傳 false
            int dis = Hexagon.HexCoord.Distance(center.Coord, target.Coord);
            // A target beyond range in hex distance is rejected before any geometry is done.
            if (dis > range)
                return false;
            // The sector's apex is the center cell's world XZ, its axis is the unit vector toward
            // the target, and its radius is 100 world units. It is tested against the target's
            // world XZ.
            float pos_x = center.transform.position.x;
            float pos_y = center.transform.position.z;
            Vector3 dir_vec = target.transform.position - center.transform.position;
            dir_vec.Normalize();
            float dir_x = dir_vec.x;
            float dir_y = dir_vec.z;
            float max_dis = 100f;//可以為 1 unity 距離
            float angle = 1.133889f; //扇形角度(弧度)
            float target_x = target.transform.position.x;
            float target_y = target.transform.position.z;
            return Utility.SearchRange.IsPointInCircularSector(pos_x, pos_y, dir_x, dir_y, max_dis, angle, target_x, target_y);
        }
        /// <summary>
        /// 取得六方格 60 度內的 格子
        /// </summary>
        /// <param name="center"></param>
        /// <param name="target"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetCone60Range(WuxiaCell center, WuxiaCell target, int range)
        {
            // Candidates come from GetRingRange with minRange 1, so the center cell itself is
            // never returned.
            var srchGrids = GetRingRange(center, 1, range);
            List<WuxiaCell> result = new List<WuxiaCell>();
            for (int i = 0; i < srchGrids.Count; i++)
            {
                WuxiaCell sampleCell = srchGrids[i];
                float pos_x = center.transform.position.x;
                float pos_y = center.transform.position.z;
                // The axis always points from center to target, so every candidate is tested
                // against the same sector. Only the tested point changes.
                Vector3 dir_vec = target.transform.position - center.transform.position;
                dir_vec.Normalize();
                float dir_x = dir_vec.x;
                float dir_y = dir_vec.z;
                float max_dis = 100f;//可以為 1 unity 距離
                float angle = 1.133889f; //扇形角度(弧度)
                float target_x = sampleCell.transform.position.x;
                float target_y = sampleCell.transform.position.z;
                // Cells whose world XZ falls inside the sector are kept, in the order GetRingRange
                // produced them.
                bool inRing = Utility.SearchRange.IsPointInCircularSector(pos_x, pos_y, dir_x, dir_y, max_dis, angle, target_x, target_y);
                if (inRing)
                {
                    result.Add(sampleCell);
                }
            }
            return result;
        }
        /// <summary>
        /// 檢查三角關係中是否有障礙物
        /// </summary>
        /// <param name="center"></param>
        /// <param name="target"></param>
        /// <param name="minRange"></param>
        /// <param name="maxRange"></param>
        /// <returns></returns>
        public bool CheckInRingRange(WuxiaCell center, WuxiaCell target, int minRange, int maxRange)
        {
            //先看距離能不能先剔除資料
            if (Hexagon.HexCoord.Distance(target.Coord, center.Coord) < minRange)
                return false;
            // Both bounds use straight hex distance before any search; for example, minRange 2
            // rejects an adjacent target.
            if (Hexagon.HexCoord.Distance(target.Coord, center.Coord) > maxRange)
                return false;
            // Breadth-first search from the center through walkable cells only, ignoring units. An
            // unwalkable target is never discovered and ends up rejected.
            Queue<WuxiaCell> SearchingCell = new Queue<WuxiaCell>();
            SearchingCell.Enqueue(center);
            Dictionary<string, WuxiaCell> streams = new Dictionary<string, WuxiaCell>();
            streams.Add(center.Key, null);
            while (SearchingCell.Count != 0)//先用廣度優先找出全部格子
            {
                WuxiaCell now = SearchingCell.Dequeue();//從姓中抽出 target
                if (target.Key == now.Key)
                {
                    // 找到結束位置了
                    break;
                }
                for (int direction = 0; direction < 6; direction++)//計算每個待確認 targe 格子上下左右角四格的關係 (每一次迴圈往外推一格, 並但似乎沒有用到往外推一個迴圈)
                {
                    var nextKey = now.Coord.NeighborKey((HexDirtion)direction);
                    if (!HexInfoList.ContainsKey(nextKey))
                    {
                        continue;//先確認可走做表內有無障礙, 直接跳過就好
                    }
                    if (streams.ContainsKey(nextKey))
                    {
                        continue;//若 StreamGrid 已經走過這個以判斷過的格子, 則跳過
                    }
                    WuxiaCell sampleCell = HexInfoList[nextKey];
                    if (!sampleCell.Walkable) continue;//地圖上加載的障礙物
                    if (center == sampleCell) continue;//檢查是否是自己
                    if (!streams.ContainsKey(sampleCell.Key))
                    {
                        SearchingCell.Enqueue(sampleCell);
                        streams.Add(sampleCell.Key, now);
                    }
                }
            }
            WuxiaCell cell = target;
            List<WuxiaCell> path_list = new List<WuxiaCell>();
            path_list.Add(cell);
            while (cell != center)
            {
                if (!streams.ContainsKey(cell.Key))
                {
                    break;
                }
                cell = streams[cell.Key];
                path_list.Add(cell);
            }
            // The back-walk stops short of the center only when the target was never reached.
            if (cell != center)
                return false;
            // The path counts both ends, so maxRange 3 allows center→a→b→target (4 entries) and
            // rejects any path with 5 or more.
            if (path_list.Count() > (maxRange + 1))
                return false;
            return true;
        }
        /// <summary>
        /// 取得範圍半徑內的六方格
        /// </summary>
        /// <param name="center"></param>
        /// <param name="minRange">計算最小範圍(最小值)</param>
        /// <param name="maxRange"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetRingRange(WuxiaCell center, int minRange, int maxRange)
        {
            // Expands outward one neighbour step per pass for maxRange passes, collecting cells
            // whose straight hex distance from the center is at least minRange. On an unbroken
            // grid, minRange 1 and maxRange 2 give 6 + 12 = 18 cells.
            List<WuxiaCell> results = new List<WuxiaCell>();//結果
            List<WuxiaCell> srchGrids = new List<WuxiaCell>();//每圈搜尋的六方格
            List<WuxiaCell> searchedGrids = new List<WuxiaCell>();//已搜尋的六方格
            srchGrids.Add(center);
            // With minRange 0 the center is included first. With maxRange 0 it is then the only
            // result.
            if (minRange == 0) results.Add(center);//輸入的最小值為0時，加入自己
            for (int i = 0; i < maxRange; i++)//圈數
            {
                for (int s = 0; s < srchGrids.Count; s++)//每一圈正在進行搜尋的格子
                {
                    for (int d = 0; d <= 5; d++)//六個方向
                    {
                        HexDirtion dir = (HexDirtion)d;
                        var key = srchGrids[s].Coord.NeighborKey(dir);
                        if (!HexInfoList.ContainsKey(key))
                        {
                            continue;
                        }
                        WuxiaCell cell = HexInfoList[key];
                        // Every neighbour found is queued for the next pass, including inner cells
                        // and repeats. results.Contains removes duplicates from the output.
                        searchedGrids.Add(cell);
                        if (Hexagon.HexCoord.Distance(cell.Coord, center.Coord) < minRange)
                            continue;
                        if (results.Contains(cell)) continue;
                        results.Add(cell);
                    }
                }
                //交換搜尋陣列
                srchGrids.Clear();
                srchGrids.AddRange(searchedGrids.ToArray());
                searchedGrids.Clear();
            }
            return results;
        }
        #region 直線取得之兩方法
        /// <summary>
        /// 檢查是否在直線上(輸出資訊，方便給Monster AI 使用)
        /// </summary>
        /// <param name="center"></param>
        /// <param name="target"></param>
        /// <param name="min_range"></param>
        /// <param name="max_range"></param>
        /// <param name="ignoreUnit"></param>
        /// <returns></returns>
        public bool CheckInLineRange(WuxiaCell center, WuxiaCell target, int min_range, int max_range, bool ignoreUnit = true)
        {
            //計算距離: 超過距離: 回傳 false & null
            int dis = Hexagon.HexCoord.Distance(center.Coord, target.Coord);
            // Targets outside the min..max hex distance are rejected first.
            if (dis > max_range || dis < min_range)
                return false;
            bool result = false;
            // Walks from the center toward the target one cell at a time, up to their distance.
            HexDirtion dir = center.Coord.Direction(target.Coord);
            HexCoord tempCenter = center.Coord;

            for (int i = 1; i <= dis; i++)
            {
                var key = tempCenter.NeighborKey(dir, i);
                // A missing cell on the way breaks the line and returns false.
                if (!HexInfoList.ContainsKey(key))
                {
                    result = false;
                    break;
                }
                var cell = HexInfoList[key];
                // When units block, the first occupied cell ends the walk. It counts as a hit only
                // if it holds the target's unit.
                if (!ignoreUnit && cell.Unit != null)
                {
                    if (cell.Unit == target.Unit)
                        result = true;
                    else
                        result = false;
                    break;
                }
                if (cell.Key == target.Key)
                {
                    result = true;
                    break;
                }
            }
            // If the walk never lands on the target's key, the result stays false.
            return result;
        }
        
        /// <summary>
        /// 取得直線上的格子
        /// </summary>
        /// <param name="center"></param>
        /// <param name="minRange"></param>
        /// <param name="maxRange"></param>
        /// <param name="ignoreUnit"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetLineRange(WuxiaCell center, int minRange, int maxRange, bool ignoreUnit = true, HexDirtion dir = HexDirtion.all)
        {
            List<WuxiaCell> results = new List<WuxiaCell>();//結果
            int _min = 0;
            int _max = 6;
            // HexDirtion.all scans the six directions 0..5; any other value scans only that single
            // direction.
            if (dir != HexDirtion.all)
            {
                _min = (int)dir;
                _max = _min + 1;
            }
            // minRange 0 adds the center, mirroring GetRingRange.
            if (minRange == 0)
                results.Add(center);//輸入的最小值為0時，加入自己
            for (int i = _min; i < _max; i++)//六個方向搜尋
            {
                var bottomCell = center.Coord;
                for (int j = 1; j <= maxRange; j++)
                {
                    var key = bottomCell.NeighborKey((HexDirtion)i, j);
                    if (!HexInfoList.ContainsKey(key))
                    {
                        // Each ray ends at the first missing cell.
                        break;
                    }
                    var nextCell = HexInfoList[key];
                    int distance = Hexagon.HexCoord.Distance(center.Coord, nextCell.Coord);
                    // Cells nearer than minRange are walked through but not returned. For example,
                    // minRange 2 and maxRange 3 return steps 2 and 3 only.
                    if (distance >= minRange)
                        results.Add(nextCell);
                    // When units block, the occupied cell is still returned before the ray stops.
                    if (!ignoreUnit && nextCell.Unit != null)
                    {
                        break;
                    }
                }
            }
            return results;
        }
        #endregion
        /// <summary>
        /// 取得移動範圍內的六方格
        /// </summary>
        /// <param name="start"></param>
        /// <param name="faction"></param>
        /// <param name="range"></param>
        /// <param name="ingoreZoc"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetCellRange(HexCoord start, Faction faction, int range, bool ingoreZoc = false)
        {
            // Budget-limited flood from start over at most range rings. Each frontier cell carries
            // its remaining budget in a parallel list, and cells enter the result the first time
            // they are reached.
            List<WuxiaCell> results = new List<WuxiaCell>();//結果
            // The indexer throws KeyNotFoundException if start is not on the grid.
            WuxiaCell wuxiaCell = HexInfoList[start.GetKey()];
            List<WuxiaCell> srchGrids = new List<WuxiaCell>();//每圈搜尋的六方格
            srchGrids.Add(wuxiaCell);
            List<int> srchCosts = new List<int>();
            // srchCosts[s] always belongs to srchGrids[s]; the two lists are swapped together at
            // the end of each ring.
            srchCosts.Add(range);
            List<WuxiaCell> searchedGrids = new List<WuxiaCell>();//已搜尋的六方格
            List<int> searchedCosts = new List<int>();//已搜尋的六方格
            for (int i = 0; i < range; i++)
            {
                for (int s = 0; s < srchGrids.Count; s++)
                {
                    for (int d = 0; d <= 5; d++)//六個方向
                    {
                        HexDirtion dir = (HexDirtion)d;
                        var key = srchGrids[s].Coord.NeighborKey(dir);
                        var cost = srchCosts[s];
                        if (!HexInfoList.ContainsKey(key))
                        {
                            continue;
                        }
                        //看看是不是障礙物與是不是有單位
                        //是不是可以用目標種類判斷
                        //先用扣血來判斷可能應該要看計算傷害的函數等
                        //LayerMask 未來可以作為資料傳遞, 將傳遞進來的謀些種類內編多通過
                        //扣血的多通過
                        WuxiaCell grid = HexInfoList[key];
                        if (!grid.Walkable) continue;
                        // Occupied cells are skipped unless ingoreZoc is set. Then they are
                        // traversed but still kept out of the results.
                        if (grid.Unit != null && !ingoreZoc) continue;

                        //避免重複
                        if (!results.Contains(grid))
                        {
                            // The test is on the budget left at the parent. A cell is entered even
                            // when its own cost exceeds that remainder, and its negative remainder
                            // stops expansion from it.
                            if (cost < 0) continue;
                            // For example, range 3 with all costs 1 leaves 2, 1 and 0 for rings
                            // one to three. A cost-2 cell reached with 1 left is still entered, at
                            // -1.
                            int _cost = cost - grid.GetMoveCost(faction, ingoreZoc);
                            if (grid.Unit == null)//可走的路徑要篩掉單位
                                results.Add(grid);
                            searchedGrids.Add(grid);
                            searchedCosts.Add(_cost);
                        }
                    }
                }

                //交換搜尋陣列
                srchGrids.Clear();
                srchGrids.AddRange(searchedGrids.ToArray());
                searchedGrids.Clear();
                srchCosts.Clear();
                srchCosts.AddRange(searchedCosts.ToArray());
                searchedCosts.Clear();
            }
            return results;
        }
        public List<WuxiaCell> GetAllCellList()
        {
            // Builds a new list on each call, unlike GetAllCell.
            return HexInfoList.Values.ToList();
        }
        public WuxiaCell GetCellByPosition(Vector3 pos, Vector3 origin)
        {

            // The origin is subtracted in the conversion, so pos and origin must be in the same
            // space.
            HexCoord target = HexCoord.PixelToHex(new Vector2(pos.x, pos.z), new Vector2(origin.x, origin.z), _orientation, HexSize);
            if (!HexInfoList.ContainsKey(target.Key))
            {
                return null;
            }
            return HexInfoList[target.Key];
        }
        /// <summary>
        /// Cache filled by GetAllCell and cleared only by CelarGrid. Cells added or removed later
        /// through CreateOrDelete or RemoveWuxiaCellByNumber are not reflected until the next
        /// clear.
        /// </summary>
        List<WuxiaCell> AllCells = null;
        public List<WuxiaCell> GetAllCell()
        {
            if (AllCells == null)
            {
                AllCells = new List<WuxiaCell>();
                foreach (var item in HexInfoList)
                {
                    AllCells.Add(item.Value);
                }
            }
            return AllCells;
        }

        #region ZOC 碰撞檢查
        ///檢查指定格子周圍是否有敵人(檢查指定陣營, 否則同陣營也會被當作敵人)
        public bool IsZoc(Faction _faction, WuxiaCell _cell)
        {
            // True as soon as any existing neighbour holds a unit that reports itself an enemy of
            // the given faction. Empty or off-grid neighbours are skipped.
            bool result = false;
            for (int d = 0; d <= 5; d++)
            {
                HexDirtion dir = (HexDirtion)d;
                var key = _cell.Coord.NeighborKey(dir);
                if (!HexInfoList.ContainsKey(key))
                {
                    continue;
                }
                WuxiaCell aroundcell = HexInfoList[key];
                if (aroundcell.Unit == null) continue;
                bool isEnemy = aroundcell.Unit.IsEnemy(_faction);
                if (isEnemy)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        #endregion

        #endregion

        /// <summary>
        /// The numeric values match the integer cast from map data in GenerateGrid(map).
        /// </summary>
        public enum LayoutType
        {
            layout_pointy = 0,
            layout_flat = 1,
        }
    }
}
