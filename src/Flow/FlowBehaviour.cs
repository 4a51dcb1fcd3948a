/*
 * The scene component a FlowGraph belongs to; the graph keeps it as its variable "root".
 */
using UnityEngine;

namespace Fenratro.Flow
{
    public class FlowBehaviour : MonoBehaviour
    {
    }
}
