// Stand-in for the Dynamic Bone asset: the collider component AvatarComponent copies and assigns (no physics runs).
public class DynamicBoneCollider : DynamicBoneColliderBase
{
}
