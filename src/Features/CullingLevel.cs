/*
 * Culling distance bands Near, Mid, Far and Visible with ascending values, plus a separate Other
 * member.
 */
namespace Fenratro.Features
{
    public enum CullingLevel
    {
        Near = 5,
        Mid = 8,
        Far = 10,
        Visible = 40,
        Other = 0x300
    }
}
