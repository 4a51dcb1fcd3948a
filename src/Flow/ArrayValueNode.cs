/*
 * Supplies a value node whose output is a list of any element type, starting as an empty list
 * instead of null.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Data;

namespace Fenratro.Flow
{
    [GenericTypeConstraint(TypeConstraint.All)]
    [DescriptionAttribute("Test/陣列資料輸出")]
    public class ArrayValueNode<T> : ValueNode<List<T>>
    {
        public ArrayValueNode()
        {
            value = new List<T>();
        }
    }
}
