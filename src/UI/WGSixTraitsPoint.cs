/*
 * Holds one description text widget and a public Index. SetDescription writes the given string
 * straight into that text.
 */
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 角色六大屬性
    /// </summary>
    public class WGSixTraitsPoint : UIWidget
    {
        [SerializeField]
        private WGText description = null;

        public int Index;

        #region Public Method

        public void SetDescription(string description) => this.description.Text = description;

        #endregion
    }
}
