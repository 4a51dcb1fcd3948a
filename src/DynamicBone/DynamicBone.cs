// Stand-in for the Dynamic Bone asset: the bone-chain settings AvatarComponent copies (no physics runs).
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
	public Transform m_Root;
	public List<DynamicBoneColliderBase> m_Colliders;
	public List<Transform> m_Exclusions;
	public Transform m_ReferenceObject;
}
