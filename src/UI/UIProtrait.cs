/*
 * Character status view that creates its own CtrlProtrait on Awake and shows the HP of a
 * CharacterInfoData in the first Text slot.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Resource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Fenratro.UI
{
    /// <summary>
    /// 角色 狀態UI
    /// </summary>
    public class UIProtrait : UIForm, IView
    {
        public Text[] value;

        public IController Controller { get; set; }

        protected override void Awake()
        {
            base.Awake();

            /// 初始化MVC
            this.Controller = new CtrlProtrait(this);
        }

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// The sender is cast with as, so a sender of another type reaches the overload below as
        /// null.
        /// </summary>
        public void UpdateView(object sender, string name)
        {
            CharacterInfoData model = sender as CharacterInfoData;
            UpdateView(model);
        }

        public void UpdateView(CharacterInfoData model)
        {
            // Only value[0] is written; value needs at least one element.
            value[0].text = "體力 : " + model.Property[CharacterProperty.HP];
        }
    }
}
