/*
 * Shows buff icons in the serialized slots, filling them in order from a list of buffers and
 * hiding any unused slot.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;

using Fenratro;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.UI
{
    public class WGBufferGroup : UIWidget
    {
        [SerializeField]
        private List<WGBufferIcon> bufferItems = new List<WGBufferIcon>();
		public void SetBuffer(List<BufferInfo> _buffers)
        {
            // Every slot is closed first, so slots not refilled below stay hidden.
            reste_all_buffer_icon();

            int setbufferidx = 0;
            for (int i = 0; i < _buffers.Count; ++i)
            {
                // Buffers without an icon name are skipped without using a slot: of three buffers
                // where the second has none, slots 0 and 1 get the first and third.
                if (_buffers[i].Table.IconName.IsNullOrEmpty())
                    continue;

                // Buffers beyond the last slot are dropped.
                if (setbufferidx >= bufferItems.Count)
                    return;

                bufferItems[setbufferidx].SetBufferId(_buffers[i].BufferId);
                bufferItems[setbufferidx].SetBufferOverlay(_buffers[i].Overlay);
                Sprite sprite =  Resource.Load<Sprite>(string.Format(GameConfig.IconPath, _buffers[i].Table.IconName));
                bufferItems[setbufferidx].SetIcon(sprite);
                setbufferidx++;
            }

        }

        public WGBufferIcon GetBufferIcon(int idx)
        {
            // An index past the end falls back to the first slot.
            if (idx >= bufferItems.Count)
                return bufferItems[0];

            return bufferItems[idx];
        }

        void reste_all_buffer_icon()
        {
            for (int i = 0; i < bufferItems.Count; i++)
                bufferItems[i].Close();
        }

    }
}
