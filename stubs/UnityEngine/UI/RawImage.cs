// Stand-in for Unity's RawImage (Unity UI): shows a texture.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }
}
