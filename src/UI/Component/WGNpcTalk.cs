/*
 * Shows one line of NPC speech from an NPCTalk holder; a null holder leaves the text as it was.
 */
using Fenratro;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Fenratro.UI.Component;


namespace Fenratro.UI.Component
{
    public class WGNpcTalk : UIWidget
    {
        [SerializeField] private WGText npcTalk;

        public void UpdateWidget(NPCTalk npcTalkInfo)
        {
            if (npcTalkInfo == null)
                return;
            npcTalk.Text = npcTalkInfo.NpcTalk;
        }
    }

    public class NPCTalk
    {
        public string NpcTalk;
    }
}
