/*
 * Keeps the open nurturance orders and builds them into a tree for display. The manager records
 * each opened order id with an IsNew flag. CteateDevelopOrderTree feeds ids not yet built into
 * NurturanceOrderTree.Add. Add splits an id on '_' into path segments, creates missing nodes and
 * fills each node's Nurturance, either from data or, for skill and mantra ids, in code. CloseOrder
 * removes an id from the dictionary, from the tree and from OrderIds. Tree nodes read and clear
 * IsNew through Game.GameData.NurturanceOrder, keyed by "Nurturance_" plus their Address.
 */
using Fenratro.Data;
using Fenratro.Tree;
using Fenratro.Utility;
using UnityEngine;
using System.Collections.Generic;
using Fenratro.Flow;
using System.Linq;
using Newtonsoft.Json;

namespace Fenratro.Manager
{
    /// <summary>
    /// One opened order keyed by its full id. IsNew starts true and is cleared by Used.
    /// </summary>
    public class NurturanceOrder
    {
        public string OrderId;
        public bool IsNew;

        [MessagePack.SerializationConstructor]
        public NurturanceOrder(string OrderId)
        {
            this.OrderId = OrderId;
            this.IsNew = true;
        }
    }

    /// <summary>
    /// A node of the order tree. The root has an empty DoorPlate and no Value; every other node
    /// holds one path segment and its Nurturance.
    /// </summary>
    public class NurturanceOrderTree : Tree<Nurturance>
    {
        private const string Nurturance_ = "Nurturance_";
        public GameObject test;

        public bool isNew
        {
            get
            {
                // The flag is looked up under "Nurturance_" + Address, so a node finds its flag
                // only when Address equals the order id without that prefix.
                return Game.GameData.NurturanceOrder.IsNew(Nurturance_ + Address);
            }
        }

        public void Used()
        {
            Game.GameData.NurturanceOrder.Used(Nurturance_ + Address);
        }

        public NurturanceOrderTree()
        {
            // The parameterless form builds a root that is its own Root.
            Root = this;
            DoorPlate = string.Empty;
        }

        public NurturanceOrderTree(Tree<Nurturance> root, Tree<Nurturance> parent, string doorplate, Nurturance order)
        {
            Root = root;
            Parent = parent;
            // Creating a node attaches it to its parent's children, so no separate add call is
            // needed.
            if (Parent != null) Parent.Children.Add(this);
            DoorPlate = doorplate;
            Value = order;
        }

        /// <summary>
        /// Builds a GameObject hierarchy mirroring the tree, named by Address plus the node's
        /// Nurturance name. Recursing from the root creates each parent's object before its
        /// children reparent under it. Every child is expected to be a NurturanceOrderTree.
        /// </summary>
        public void Test()
        {
            test = new GameObject(Address);
            if (Value != null)
            {
                test.name += "_" + Value.Name;
            }

            NurturanceOrderTree parentTree = Parent as NurturanceOrderTree;
            if (parentTree != null)
            {
                test.transform.parent = parentTree.test.transform;
            }

            for (int i = 0; i < Children.Count; i++)
            {
                NurturanceOrderTree child = Children[i] as NurturanceOrderTree;
                child.Test();
            }
        }

        public override void Add(string orderid)
        {
            // The id goes into the manager's OrderIds first, so CteateDevelopOrderTree will not
            // add it again.
            Game.GameData.NurturanceOrder.OrderIds.Add(orderid);
            string address = orderid.Replace(Nurturance_, "");
            Tree<Nurturance> parent = Root;
            // Example: "Nurturance_03_01_ab01" becomes address "03_01_ab01" and doors "03", "01",
            // "ab01". The loop then builds fullIds "Nurturance_03", "Nurturance_03_01" and
            // "Nurturance_03_01_ab01".
            string[] doors = address.Split('_');
            string fullId = "Nurturance";

            for (int i = 0; i < doors.Length; ++i)
            {
                var door = doors[i];
                // The first child whose DoorPlate contains the segment is taken as the match; an
                // exact match is not required.
                var child = parent.Children.Find((x) => x.DoorPlate.Contains(door));

                fullId = string.Format($"{fullId}_{door:00}");
                if (child == null)
                {
                    Nurturance order = null;
                    // Each missing level gets its Nurturance from the id prefix built so far.
                    // Intermediate nodes such as "Nurturance_03" therefore load from data, and
                    // only the leaf can take the skill or mantra branch.
                    order = CreateSkillOrder(fullId);
                    child = new NurturanceOrderTree(Root, parent, door, order);
                }
                parent = child;
            }
        }

        /// <summary>
        /// Recursive search. At each level, the first child whose Address equals the id without its
        /// prefix is removed, and that level stops. Otherwise the search descends into every child.
        /// The return ends only the current level, so a parent's loop continues over its remaining
        /// children.
        /// </summary>
        public override void Remove(string orderid)
        {
            if (Children == null) return;
            if (Children.Count == 0) return;
            string address = orderid.Replace(Nurturance_, "");
            for (int i = 0; i < Children.Count; i++)
            {
                var currentChild = Children[i];
                if (currentChild == null) continue;

                if (currentChild.Address == address) //直接指定的訂單id
                {
                    Children.Remove(currentChild);
                    return;
                }

                currentChild.Remove(orderid);
            }
        }

        public override void Remove(Tree<Nurturance> tree)
        {
        }

        /// <summary>
        /// Enter nodes with no children are hidden. Any other node shows when it has no
        /// ShowCondition or the condition evaluates true. Value must be set, so this is not meant
        /// for the root.
        /// </summary>
        public bool CheckShow()
        {
            if (Value.Fuction == NurturanceFunction.Enter && Children.Count == 0)
                return false;
            bool show = (Value.ShowCondition == null || Value.ShowCondition.GetValue<bool>());
            if (!show) return false;

            return true;
        }

        public void Sort()
        {
            if (Children.Count > 0)
            {
                // Sorts only this node's direct children, by DoorPlate read as a number. For
                // example "03" against "05" gives 3 - 5 = -2. Plates that fail to parse count as
                // 0.
                Children.Sort((a, b) =>
                {
                    int aDoorNum = 0;
                    int bDoorNum = 0;
                    int.TryParse(a.DoorPlate, out aDoorNum);
                    int.TryParse(b.DoorPlate, out bDoorNum);
                    return aDoorNum - bDoorNum;
                });
            }
        }

        /// <summary>
        /// Builds a skill order in code. The name is set only when the player has the skill. The
        /// order opens while the skill level is below 10. Type "01" gives IconName "60301" and
        /// MovieNumber "m603010000".
        /// </summary>
        private void SetSkillOrder(Nurturance order, CharacterInfoData player, string id, string type)
        {
            var skill = player.GetSkill(id);
            if (skill != null) order.Name = skill.Item.Name;
            order.Fuction = NurturanceFunction.Skill;
            order.Emotion = Emotion.Ewer;
            var condition = new LogicalNode()
            {
                new CheckPlayerSkillLevel () { op = Operator.LessThen, value = 10, skillid = id },
            };
            order.OpenCondition = new BaseFlowGraph();
            order.OpenCondition.Output = condition;
            order.BackGround = "M01_07_2D";
            order.IconName = "603" + type;
            order.Icon = Game.Resource.Load<Sprite>(string.Format(GameConfig.IconPath, order.IconName));
            order.MovieNumber = "m" + order.IconName + "0000";
        }

        /// <summary>
        /// Mantra counterpart of SetSkillOrder with a fixed icon "60300". The order opens while the
        /// mantra level is below 10.
        /// </summary>
        private void SetMantraOrder(Nurturance order, CharacterInfoData player, string id)
        {
            var mantra = player.GetMantra(id);
            if (mantra != null) order.Name = mantra.Item.Name;
            order.Fuction = NurturanceFunction.Mantra;
            order.Emotion = Emotion.Ewer;
            var condition = new LogicalNode()
            {
                new CheckPlayerMantraLevel () { op = Operator.LessThen, value = 10, mantra_Id = id },
            };
            order.OpenCondition = new BaseFlowGraph();
            order.OpenCondition.Output = condition;
            order.BackGround = "M06_04_2D";
            order.IconName = "60300";
            order.Icon = Game.Resource.Load<Sprite>(string.Format(GameConfig.IconPath, order.IconName));
            order.MovieNumber = "m603000000";
        }

        private Nurturance CreateSkillOrder(string order)
        {
            Nurturance nurturance = new Nurturance();

            // Assumes the character table has a "Player" entry.
            var player = Game.GameData.Character["Player"];
            // Checked in order: "03_00" is a mantra and the listed "03_xx" prefixes are skill
            // types. The text after the prefix is the skill or mantra id. Every other id is loaded
            // from the data table.
            if (order.Contains("Nurturance_03_00_"))
            {
                SetMantraOrder(nurturance, player, order.Replace("Nurturance_03_00_", ""));
            }
            else if (order.Contains("Nurturance_03_01_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_01_", ""), "01");
            }
            else if (order.Contains("Nurturance_03_02_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_02_", ""), "02");
            }
            else if (order.Contains("Nurturance_03_03_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_03_", ""), "03");
            }
            else if (order.Contains("Nurturance_03_04_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_04_", ""), "04");
            }
            else if (order.Contains("Nurturance_03_05_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_05_", ""), "05");
            }
            else if (order.Contains("Nurturance_03_06_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_06_", ""), "06");
            }
            else if (order.Contains("Nurturance_03_07_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_07_", ""), "07");
            }
            else if (order.Contains("Nurturance_03_13_"))
            {
                SetSkillOrder(nurturance, player, order.Replace("Nurturance_03_13_", ""), "13");
            }
            else
            {
                nurturance = Game.Data.Get<Nurturance>(order);
            }

            return nurturance;
        }
    }

    /// <summary>
    /// Open orders persist in NurturanceOrders. Root and OrderIds are not serialized and are
    /// rebuilt by CteateDevelopOrderTree.
    /// </summary>
    public class NurturanceOrderManager
    {
        [MessagePack.IgnoreMember]
        [JsonIgnore]
        public NurturanceOrderTree Root { get; private set; }
        public Dictionary<string,NurturanceOrder> NurturanceOrders { get; set; } = new Dictionary<string, NurturanceOrder>();
        [JsonIgnore]
        [MessagePack.IgnoreMember]
        public HashSet<string> OrderIds { get; private set; }

        public void OpenOrder(string id)
        {
            // The dictionary can be null after deserialization, so it is recreated before use.
            if (NurturanceOrders == null)
            {
                NurturanceOrders = new Dictionary<string, NurturanceOrder>();
            }

            // Opening an already open id does nothing, so its current IsNew value is kept.
            if (NurturanceOrders.ContainsKey(id))
            {
                return;
            }

            NurturanceOrders.Add(id, new NurturanceOrder(id));
        }

        public void CloseOrder(string id)
        {
            if (NurturanceOrders == null)
            {
                NurturanceOrders = new Dictionary<string, NurturanceOrder>();
            }

            if (NurturanceOrders.ContainsKey(id))
            {
                NurturanceOrders.Remove(id);
            }

            // The tree and OrderIds exist only after the first build, hence the null checks.
            if (Root != null)
            {
                Root.Remove(id);
            }

            OrderIds?.Remove(id);
        }

        public void OpenCommunityOrder(string communityId)
        {
            // Example: community "c01" maps to order id "Nurturance_05_c01".
            string orderId = string.Format("Nurturance_05_{0}", communityId);
            OpenOrder(orderId);
        }

        public void CloseCommunityOrder(string communityId)
        {
            string orderId = string.Format("Nurturance_05_{0}", communityId);
            CloseOrder(orderId);
        }

        public void OpenSkillOrder(string skillid)
        {
            // Characters 2 and 3 of the skill id give the type. For example "sk01ab" gives "01"
            // and order id "Nurturance_03_01_sk01ab". Skill ids need at least four characters.
            string type = skillid.Substring(2, 2);
            string orderId = string.Format("Nurturance_03_{0}_{1}", type, skillid);
            OpenOrder(orderId);
        }

        public void CloseSkillOrder(string skillid)
        {
            string type = skillid.Substring(2, 2);
            string orderId = string.Format("Nurturance_03_{0}_{1}", type, skillid);
            CloseOrder(orderId);
        }

        public void OpenMantraOrder(string mantraid)
        {
            // Mantra orders always sit under the "03_00" branch, which CreateSkillOrder turns into
            // a mantra order.
            string orderId = string.Format("Nurturance_03_00_{0}", mantraid);
            OpenOrder(orderId);
        }

        public void CloseMantraOrder(string mantraid)
        {
            string orderId = string.Format("Nurturance_03_00_{0}", mantraid);
            CloseOrder(orderId);
        }

        /// <summary>
        /// Creates the root and OrderIds on the first call. Only ids not yet in OrderIds are added,
        /// so repeated calls extend the tree incrementally, and then the root's children are
        /// sorted.
        /// </summary>
        public void CteateDevelopOrderTree()
        {
            if (Root == null) Root = new NurturanceOrderTree();
            if (OrderIds == null) OrderIds = new HashSet<string>();

            foreach (var item in NurturanceOrders)
            {
                string orderId = item.Key;
                bool exist = OrderIds.Contains(orderId);
                if (!exist) Root.Add(orderId);
            }
            Root.Sort();
        }

        /// <summary>
        /// An id that was never opened, or has been closed, reports false.
        /// </summary>
        public bool IsNew(string Address)
        {
            bool isNew = false;
            if (NurturanceOrders.ContainsKey(Address))
                isNew = NurturanceOrders[Address].IsNew;
            return isNew;
        }

        public void Used(string Address)
        {
            if (NurturanceOrders.ContainsKey(Address))
            {
                NurturanceOrders[Address].IsNew = false;
            }
        }
    }
}
