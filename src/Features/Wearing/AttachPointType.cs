/*
 * Attach point identifiers numbered 1 to 5: left and right hand, left and right pelvis, and a
 * Spine1 point.
 */
namespace Fenratro.Features.Wearing
{
    public enum AttachPointType
    {
        ha_Hand_L = 1,
        ha_Hand_R = 2,
        ha_Pelvis_L = 3,
        ha_Pelvis_R = 4,
        ha_Spine1_B = 5
    }
}
