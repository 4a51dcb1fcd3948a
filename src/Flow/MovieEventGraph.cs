/*
 * Empty BaseFlowGraph subclass, alongside a data class that pairs an animation play type and clip
 * name with a value defaulting to 1.
 */
namespace Fenratro.Flow
{
    public class MovieEventGraph : BaseFlowGraph
    {
        public MovieEventGraph()
        {
        }
    }

    public class AnimationCilpInfo
    {
        [DisplayName("播放類型")]
        public AnimationPlayType PlayType;
        [DisplayName("動畫名稱")]
        public string ClipName;
        [DisplayName("值")]
        public float Value = 1f;
    }
}
