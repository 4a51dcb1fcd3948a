/*
 * Inspector component that holds an NPC id with its character info and exterior data, plus toggles
 * for groups of character fields.
 */
using UnityEngine;
using Fenratro;
using Fenratro.Data;

namespace Fenratro.Test
{
    public class CharacterDataTest : MonoBehaviour
    {
        public string NpcId = "";
        public CharacterInfoData Data = null;
        public CharacterExteriorData Exterior = null;

        /// <summary>
        /// These toggles are hidden from the default inspector, and nothing in this class reads
        /// them.
        /// </summary>
        [HideInInspector]
        public bool show_six_style = false;
        [HideInInspector]
        public bool show_six_art = false;
        [HideInInspector]
        public bool show_favorability = false;
        [HideInInspector]
        public bool show_four_attribute = false;
        [HideInInspector]
        public bool show_five_elements = false;
        [HideInInspector]
        public bool show_battle_attribute = false;
        [HideInInspector]
        public bool show_skill = false;
    }
}
