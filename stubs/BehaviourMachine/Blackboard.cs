// Stand-in for BehaviourMachine: the blackboard component; subclasses publish event ids as static int fields.
using UnityEngine;

namespace BehaviourMachine
{
	public class Blackboard : MonoBehaviour
	{
	}
}
