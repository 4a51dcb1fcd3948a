/*
 * Pairs a description with ordered Vector3 path points; both start non-null, so nodes can be
 * appended directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Data
{
    public class MovePath
    {
        [DisplayName("描述")]
        public string Description { get; set; } = string.Empty;

        [DisplayName("路徑點")]
        public List<Vector3> Node { get; set; } = new List<Vector3>();

        public MovePath()
        {
        }
    }
}
