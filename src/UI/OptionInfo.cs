/*
 * Carries the option texts and the player portrait to the option view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class OptionInfo
    {
        public List<string> Options = new List<string>();
        public Sprite PlayerHalfProtrait;
    }
}
