/*
 * Carries a talker's name, half portrait and text to the message view.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class MessageInfo
    {
        public string FullName;
        public Sprite HalfProtrait;
        public string Message;
    }
}
