/*
 * Keeps a speech bubble floating above a character. SetSpeechBubble takes the height and
 * horizontal offset from a child SkinnedMeshRenderer named "head" when one exists, otherwise from
 * the given height. Update then projects that point to UI space every frame while the target is
 * set and the bubble is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UISpeechBubble : UIForm
    {
        public UIDynamic UIDynamic;

        private float height = 0.0f;
        private bool is_show=false;
        private Vector3 center = Vector3.zero;
        private Transform target;
        private Bounds bounds;
        private Vector3 speech_position = Vector3.zero;

        public void SetSpeechBubble(Transform _target, float _height,bool _isShow)
        {
            target = _target;
            height = _height;
            is_show = _isShow;

            // With no target, the bubble moves to the origin, but its visibility still follows
            // _isShow, and the "Normal" trigger is not set.
            if (target == null)
            {
                SetSpeechBubble(Vector3.zero, false);
                return;
            }
            SkinnedMeshRenderer[] renderers = _target.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (renderers != null)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    // If several renderers are named "head", the last one wins. If none is, the
                    // caller's height is used and center keeps its previous value.
                    if (renderers[i].name == "head")
                    {
                        bounds = renderers[i].bounds;
                        // For example, a head top at y 1.8 over a target at y 0 gives a height of
                        // 1.85.
                        height = bounds.max.y - target.position.y + 0.05f;
                        center = bounds.center - target.position;
                        // The y value is zeroed so the vertical offset comes only from height.
                        center.y = 0;
                    }
                }
            }

            speech_position = UIManager.WorldToUIPosition(target.position + center + (Vector3.up * height));
            SetSpeechBubble(speech_position, true);
        }

        private void SetSpeechBubble(Vector3 _pos,bool _is_first = false)
        {
            transform.position = _pos;
            this.gameObject.SetActive(is_show);

            // The "Normal" trigger is set only on the initial placement, not on the per-frame
            // moves.
            if (_is_first)
            {
                UIDynamic.SetTrigger("Normal");
            }
        }

        void Update()
        {
            if (target != null && is_show)
            {
                speech_position = UIManager.WorldToUIPosition(target.position + center + (Vector3.up * height));
                SetSpeechBubble(speech_position);
            }
        }
    }
}
