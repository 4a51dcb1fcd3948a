/*
 * Abstract tree node holding a value, links to its parent and root, and a child list; subclasses
 * supply adding and removing by address or subtree.
 */
using System.Collections.Generic;
using Fenratro.Data;

namespace Fenratro.Tree
{
    /// <summary>
    /// 差不多是角色的关系表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class Tree<T>
    {
        public abstract void Add(string address);

        public abstract void Remove(string address);
        public abstract void Remove(Tree<T> tree);

        protected Tree<T> _root, _parent;
        protected int _depth;
        protected T _value;

        protected List<Tree<T>> _children = new List<Tree<T>>();
        public string DoorPlate;
        protected int _degree = 0;

        public string Address
        {
            get
            {
                // When Parent equals Root, including when both are null, the address is the plate
                // alone; the 00 format does not pad strings, so DoorPlate appears as written.
                // Deeper nodes join their ancestors' plates with underscores, e.g. "01_03". "Root"
                // only appears for a node that has no parent but has Root set.
                if (Parent == Root)
                {
                    return string.Format("{0:00}", DoorPlate);
                }
                else if (Parent != null)
                {
                    return string.Format("{0}_{1:00}", Parent.Address, DoorPlate);
                }
                else return "Root";
            }
        }

        public virtual Tree<T> Root
        {
            get { return _root; }
            protected set { _root = value; }
        }

        public virtual Tree<T> Parent
        {
            get { return _parent; }
            protected set { _parent = value; }
        }

        public virtual List<Tree<T>> Children
        {
            get { return _children; }
        }

        public int Depth
        {
            get
            {
                // Climbs the parent chain, so only the top node's stored _depth counts: under a
                // root with _depth 0, a grandchild has depth 2.
                if (_parent != null)
                    return _parent.Depth + 1;
                else return _depth;
            }
        }

        public int Degree
        {
            get { return _children.Count; }
        }
        public bool IsLeaf
        {
            get { return Degree == 0; }
        }

        public virtual T Value
        {
            get { return _value; }
            protected set { _value = value; }
        }
    }
}
