/*
 * Fills the sibling Text component from the string table entry with the stored id, both at Start
 * and whenever SetString is called.
 */
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    [RequireComponent(typeof(Text))]
    public class WGStringTable : UIWidget
    {
        [SerializeField]
        private string id = "";

        public void SetString(string id)
        {
            this.id = id;

            // The id is stored even when it can't be shown yet, so Start can apply it later.
            if (id == string.Empty) return; 

            if (Game.Data == null) return;

            UpdateString();
        }

        

        private void UpdateString()
        {
            StringTable table = Game.Data.Get<StringTable>(id);

            // An unknown id leaves the current text unchanged.
            if (table == null) return;

            GetComponent<Text>().text = table.Text;
        }

        protected override void Start()
        {
            if (id == string.Empty) return;

            if (Game.Data == null) return;

            UpdateString();
        }
    }
}
