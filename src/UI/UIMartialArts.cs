/*
 * View for the martial arts panel, driven by a CtrlMartialArts controller that is created on the
 * first Show and then reused. While the panel is shown, it listens to UIHome's character changes.
 * It forwards each change to the controller, shows the title objects only for the player and
 * returns to the first tab. The button handlers hand their work to the controller. A confirmed
 * martial arts window refreshes both the controller's list and the home character data.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Controller;

namespace Fenratro.UI
{
    public class UIMartialArts : UIFormMartialArts
    {
        #region Property

        [SerializeField]
        private GameObject[] title = null;

        [SerializeField]
        private WGMartialArtsBtn[] martialArts = null;

        private UIHome home;

        private InputSelectable selectable;

        private WGTab tab;

        /// <summary>
        /// Gives the base controller a specific type. The as cast yields null if the base holds
        /// some other controller type.
        /// </summary>
        protected CtrlMartialArts controller { get => base.controller as CtrlMartialArts; set => base.controller = value; }

        #endregion

        #region Unity Method

        protected override void Awake()
        {
            base.Awake();
            tab = GetComponent<WGTab>();

            SetInputSelectable(GetComponent<InputSelectable>());
        }

        #endregion

        #region Public Method

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlMartialArts(this);
            }

            base.Show();

            // UIHome is looked up again on each Show. The subscription here is removed in Hide, so
            // Show and Hide must alternate, or the handler is attached twice.
            home = UI.Get<UIHome>();

            if (home != null)
                home.OnCharacterChanged += Home_OnCharacterChanged;
        }

        public override void Hide()
        {
            if (home != null)
                home.OnCharacterChanged -= Home_OnCharacterChanged;

            base.Hide();
        }

        /// <summary>
        /// 當角色介面有角色被選取時
        /// </summary>
        /// <param name="mapping"></param>
        private void Home_OnCharacterChanged(CharacterMapping mapping)
        {
            controller.OnCharacterChanged(mapping);

            // The title objects are visible only when the selected character's id equals
            // GameConfig.Player.
            bool isPlayer = (mapping.Id == GameConfig.Player);
            for (int i = 0; i < title.Length; i++)
            {
                title[i].SetActive(isPlayer);
            }

            // Every character change goes back to the first tab.
            tab.IsOn(0);
        }

        /// <summary>
        /// 更新武學
        /// </summary>
        /// <param name="index"></param>
        /// <param name="martialArtsInfo"></param>
        public void UpdateMartialArts(int index, MartialArtsInfo martialArtsInfo) => martialArts[index].UpdateWidget(martialArtsInfo);

        /// <summary>
        /// 當武學按鈕被按下時
        /// </summary>
        public void OnMartialArtsBtnIsOn(int index, bool isOn)
        {
            // Only selection events act, and deselection is ignored.
            if (isOn)
                controller.UpdateIntroduction(index);
        }
        
        /// <summary>
        /// 更改顯示為武學
        /// </summary>
        public void OnSkillsBtnPressed() => controller.SortSkills();

        /// <summary>
        /// 更改顯示為心法
        /// </summary>
        public void OnMantraBtnPressed() => controller.SortMantra();

        /// <summary>
        /// 打開武學功能視窗
        /// </summary>
        /// <param name="martialArtsWindowInfo"></param>
        public void OpenMartialArtsWindow(MartialArtsWindowInfo martialArtsWindowInfo)
        {
            var wind = UI.Open<UIMartialArtsWindow>();
            wind.OpenWindow(martialArtsWindowInfo, MartialArtsWindow_OnResult);
        }
        
        private void MartialArtsWindow_OnResult(bool result)
        {
            // The lists and character data are refreshed only when the window reports true.
            if (result)
            {
                controller.UpdateMartialArts();
                home.UpdateCharacterProperty();
            }
        }

        public void OpenLearnedEmptyWindow(string message) => UI.OpenMessageWindow(message);

        #endregion
    }
}
