/*
 * Shows the autosave notice and starts the async OnAnimFinish, which hides the notice again after
 * awaiting 3f.
 */
using UnityEngine;
using DG.Tweening;
using Fenratro;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class UIAutoSave : UIForm
    {
        public override void Show()
        {
            base.Show();
            OnAnimFinish();

        }

        // 提示框在顯示3秒後關閉
        public async void OnAnimFinish()
        {
            await 3f;
            base.Hide();
        }
    }
}
