/*
 * Swaps a face texture by emotion. ChangeEmotion takes the first pack whose type matches and sets
 * its texture as _emotion on the renderer's last material. The context-menu methods call it with
 * fixed emotions from the inspector.
 */
using UnityEngine;
using Fenratro.Data;
using System.Collections.Generic;

namespace Fenratro.Actor
{
    /// <summary>
    /// 放在脸部的，用来做表情切换
    /// </summary>
    public class ActorEmotion : MonoBehaviour
    {
        [SerializeField]
        public SkinnedMeshRenderer Renderer;

        [SerializeField]
        public List<EmotionPack> emotions = new List<EmotionPack>();

        /// <summary>
        /// Does nothing without a renderer or a pack for the type. Renderer.materials gives this
        /// renderer its own material instances, so the change stays off the shared material.
        /// </summary>
        public void ChangeEmotion(EmotionType type)
        {
            if (Renderer != null)
            {
                var length = Renderer.materials.Length;

                var pack = emotions.Find(x => x.type == type);
                if (pack == null) return;
                var tex = pack.tex;
                Renderer.materials[length-1].SetTexture("_emotion",tex);
            }
        }

        #region Test
        [ContextMenu("换表情General")]
        private void General()
        {
            ChangeEmotion(EmotionType.General);
        }
        [ContextMenu("换表情Happy")]
        private void Happy()
        {
            ChangeEmotion(EmotionType.Happy);
        }
        [ContextMenu("换表情Unhappy")]
        private void Unhappy()
        {
            ChangeEmotion(EmotionType.Unhappy);
        }
        [ContextMenu("换表情Sad")]
        private void Sad()
        {
            ChangeEmotion(EmotionType.Sad);
        }
        [ContextMenu("换表情Surprised")]
        private void Surprised()
        {
            ChangeEmotion(EmotionType.Surprised);
        }
        [ContextMenu("换表情Shy")]
        private void Shy()
        {
            ChangeEmotion(EmotionType.Shy);
        }
        #endregion
    }
    /// <summary>
    /// 代表图片和类型
    /// </summary>
    [System.Serializable]
    public class EmotionPack
    {
        public EmotionType type;
        public Texture2D tex;
    }
}
