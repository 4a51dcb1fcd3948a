/*
 * An editor panel for character appearance sets. It lays out a toolbar, a load picker, property
 * fields, body-part and accessory drop-downs, and browse controls across three anchor areas,
 * wiring each widget's change to a method of CtrlAppearanceEditor. The controller pushes values
 * back through UpdateView and option lists through UpdateDropList; both route to one widget by a
 * name string. Start fixes the order: the controller is created before the widgets whose callbacks
 * reference it, and initialised after them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIAppearanceEditor : UIForm, IView
    {
        /// <summary>
        /// Parent areas for the three layout blocks: the toolbar and load picker, the appearance
        /// properties, and the browse extras.
        /// </summary>
        [SerializeField] private RectTransform toolbar_Anchor;
        [SerializeField] private RectTransform property_Anchor;
        [SerializeField] private RectTransform bouns_Anchor;

        //===================== 工具列 ======================

        //toolbar
        private WGButtonBar toolbar;

        //===================== 讀檔 ====================

        //load
        private WGInputDropDown load;

        //===================== 佈局面版 ====================

        //id
        private WGInputField id;
        //描述
        private WGInputField description;
        //素體模型
        private WGInputDropDown elementModel;

        //===================== 外觀編輯 =====================

        //hair
        private WGInputDropDown hair;
        //head
        private WGInputDropDown head;
        //body
        private WGInputDropDown body;
        //Hand_L
        private WGInputDropDown hand_L;
        //Hand_R
        private WGInputDropDown hand_R;
        //Pelvis_F
        private WGInputDropDown pelvis_F;
        //Pelvis_L
        private WGInputDropDown pelvis_L;
        //Pelvis_R
        private WGInputDropDown pelvis_R;
        //Spine1_B
        private WGInputDropDown spine1_B;

        //===================== 額外加片 =======================

        //瀏覽動畫
        private WGInputDropDown browse_animation;
        //瀏覽武器
        private WGInputDropDown weapon;
        //瀏覽表情
        private WGInputDropDown emotion;
        //瀏覽武器開關
        private Toggle isHandheld;

        /// <summary>
        /// Built in Start and the target of every widget callback. It must exist before
        /// CreateWidget, because method groups such as controller.Add bind to this instance when
        /// they are passed, and binding to null would throw.
        /// </summary>
        private CtrlAppearanceEditor controller;

        private const string search = "搜尋";
        private const string browse = "瀏覽";

        protected override void Start()
        {
            controller = new CtrlAppearanceEditor(this);

            // Widgets are created before Initialization, so the controller's first UpdateView and
            // UpdateDropList calls reach real widgets instead of being skipped by the null checks
            // there.
            CreateWidget();

            controller.Initialization();
        }

        private void CreateWidget()
        {
            // Each BeginArea/EndArea pair places the widgets made between them under the given
            // anchor.
            FenratroUILayout.BeginArea(Vector3.zero, toolbar_Anchor);
            {
                // Labels and actions are matched by position: the first label triggers
                // controller.Add, the second Remove and the third Save.
                string[] label = { "新建", "移除", "存檔" };
                UnityEngine.Events.UnityAction[] ua =
                {
                    controller.Add, controller.Remove, controller.Save
                };
                // The bar is 50 units narrower than the anchor rectangle.
                toolbar = FenratroUILayout.ButtonBar("toolbar",
                        toolbar_Anchor.rect.width - 50f, 10, Vector3.zero,
                        label, ua);

                // Space(0, n) separates consecutive widgets. The gap is 30 between the toolbar and
                // the load picker, and 10 between the later fields.
                FenratroUILayout.Space(0, 30);

                load = FenratroUILayout.InputDropDown
                    ("load", search, "讀檔", Vector3.zero, controller.Load);
                // Each drop-down is initialised right after it is created, before the controller
                // fills its option list.
                load.Init();
            }
            FenratroUILayout.EndArea();

            FenratroUILayout.BeginArea(Vector3.zero, property_Anchor);
            {
                FenratroUILayout.LableFeild("separator",
                    "============== 外觀 ===============", Vector3.zero);
                FenratroUILayout.Space(0, 10);

                // Edits go straight to controller.ChangeId, and UpdateView rewrites this same
                // field under the "Id" case.
                id =
                    FenratroUILayout.InputField("id", "編號",
                    Vector3.zero, controller.ChangeId);
                FenratroUILayout.Space(0, 10);

                description =
                    FenratroUILayout.InputField("description", "描述",
                    Vector3.zero, controller.ChangeDescription);
                FenratroUILayout.Space(0, 10);

                elementModel =
                    FenratroUILayout.InputDropDown("elementModel", search, "素體模型",
                    Vector3.zero, controller.ChangeElementModel);
                elementModel.Init();
                FenratroUILayout.Space(0, 10);

                FenratroUILayout.LableFeild("separator",
                    "============== 部位 ===============", Vector3.zero);
                FenratroUILayout.Space(0, 10);

                // Each body-part drop-down has its own controller handler. Its option list arrives
                // through UpdateDropList under the same lower-case name.
                hair =
                    FenratroUILayout.InputDropDown
                    ("hair", search, "頭髮", Vector3.zero, controller.ChangeHair);
                hair.Init();
                FenratroUILayout.Space(0, 10);

                head =
                    FenratroUILayout.InputDropDown
                    ("head", search, "頭部", Vector3.zero, controller.ChangeHead);
                head.Init();
                FenratroUILayout.Space(0, 10);

                body =
                    FenratroUILayout.InputDropDown
                    ("body", search, "身體", Vector3.zero, controller.ChangeBody);
                body.Init();
                FenratroUILayout.Space(0, 10);

                FenratroUILayout.LableFeild("separator",
                    "============== 配件 ===============", Vector3.zero);
                FenratroUILayout.Space(0, 10);
                // The accessory drop-downs receive their lists under "ha_"-prefixed names in
                // UpdateDropList. UpdateView addresses them by the capitalised slot name instead.
                hand_L =
                    FenratroUILayout.InputDropDown
                    ("hand_L", search, "左手", Vector3.zero, controller.ChangeHand_L);
                hand_L.Init();
                FenratroUILayout.Space(0, 10);

                hand_R =
                    FenratroUILayout.InputDropDown
                    ("hand_R", search, "右手", Vector3.zero, controller.ChangeHand_R);
                hand_R.Init();
                FenratroUILayout.Space(0, 10);

                pelvis_L =
                    FenratroUILayout.InputDropDown
                    ("pelvis_L", search, "腰部左邊", Vector3.zero, controller.ChangePelvis_L);
                pelvis_L.Init();
                FenratroUILayout.Space(0, 10);

                pelvis_R =
                    FenratroUILayout.InputDropDown
                    ("pelvis_R", search, "腰部右邊", Vector3.zero, controller.ChangePelvis_R);
                pelvis_R.Init();
                FenratroUILayout.Space(0, 10);

                spine1_B =
                    FenratroUILayout.InputDropDown
                    ("spine1_B", search, "背後", Vector3.zero, controller.ChangeSpine1_B);
                spine1_B.Init();
            }
            FenratroUILayout.EndArea();

            FenratroUILayout.BeginArea(Vector3.zero, bouns_Anchor);
            {
                FenratroUILayout.LableFeild("separator",
                    "============ 瀏覽動畫 =============", Vector3.zero);
                FenratroUILayout.Space(0, 10);

                browse_animation = FenratroUILayout.InputDropDown("browse_animation", search, "動畫", Vector3.zero, controller.BeowseAnimation);
                browse_animation.Init();
                FenratroUILayout.Space(0, 10);

                FenratroUILayout.LableFeild("separator",
                    "============ 瀏覽武器 =============", Vector3.zero);
                FenratroUILayout.Space(0, 10);
                FenratroUILayout.LableFeild("separator",
                    "(武器不會放在手上 / 腰部 / 背部當配件)", Vector3.zero);
                FenratroUILayout.Space(0, 10);

                weapon = FenratroUILayout.InputDropDown("weapon", search, "武器",  Vector3.zero,  controller.ChangeWeapon);
                weapon.Init();
                FenratroUILayout.Space(0, 10);

                FenratroUILayout.LableFeild("separator",
                    "============ 瀏覽表情 =============", Vector3.zero);
                FenratroUILayout.Space(0, 10);

                emotion = FenratroUILayout.InputDropDown("emotion", search, "表情", Vector3.zero, controller.ChanegeEmotion);
                emotion.Init();
                FenratroUILayout.Space(0, 10);

                // The toggle starts unchecked on every build, regardless of any loaded data.
                isHandheld = FenratroUILayout.Toggle("isHandheld", "手持武器 (在沒選擇武器的情況下無用)",Vector3.zero, controller.Handheld);
                isHandheld.isOn = false;
            }
            FenratroUILayout.EndArea();
        }

        /// <summary>
        /// Shows or hides the property and browse blocks together. The toolbar area stays visible
        /// either way.
        /// </summary>
        public void AnchorActive(bool isActive)
        {
            property_Anchor.gameObject.SetActive(isActive);
            bouns_Anchor.gameObject.SetActive(isActive);
        }

        public void UpdateView(object sender, string name)
        {
            // For the field cases, sender is cast to AppearanceData. For "load" and "emotion",
            // sender is itself the value and is read through ToString.
            var data = sender as CtrlAppearanceEditor.AppearanceData;
            switch (name)
            {
                case "Id":
                    // The null-conditional calls skip any widget that has not been created yet.
                    id?.SetText(data.Id);
                    break;
                case "Description":
                    description?.SetText(data.Description);
                    break;
                case "ElementModel":
                    elementModel?.SetCurrent(data.ElementModel);
                    break;
                case "Hair":
                    hair?.SetCurrent(data.Hair);
                    break;
                case "Head":
                    head?.SetCurrent(data.Head);
                    break;
                case "Body":
                    body?.SetCurrent(data.Body);
                    break;
                case "Hand_L":
                    hand_L?.SetCurrent(data.Hand_L);
                    break;
                case "Hand_R":
                    hand_R?.SetCurrent(data.Hand_R);
                    break;
                case "Pelvis_F":
                    pelvis_F?.SetCurrent(data.Pelvis_F);
                    break;
                case "Pelvis_L":
                    pelvis_L?.SetCurrent(data.Pelvis_L);
                    break;
                case "Pelvis_R":
                    pelvis_R?.SetCurrent(data.Pelvis_R);
                    break;
                case "Spine1_B":
                    spine1_B?.SetCurrent(data.Spine1_B);
                    break;
                case "load":
                    load?.SetCurrent(sender.ToString());
                    break;
                case "emotion":
                    emotion?.SetCurrent(sender.ToString());
                    break;
            }
        }

        /// <summary>
        /// Keys are the widget names given at creation, with "ha_" in front of the accessory slots.
        /// An unknown key changes nothing.
        /// </summary>
        public void UpdateDropList(List<string> list, string name)
        {
            switch (name)
            {
                case "elementModel":
                    elementModel?.UpdateDropList(list);
                    break;
                case "hair":
                    hair?.UpdateDropList(list);
                    break;
                case "head":
                    head?.UpdateDropList(list);
                    break;
                case "body":
                    body?.UpdateDropList(list);
                    break;
                case "ha_Hand_L":
                    hand_L?.UpdateDropList(list);
                    break;
                case "ha_Hand_R":
                    hand_R?.UpdateDropList(list);
                    break;
                case "ha_Pelvis_L":
                    pelvis_L?.UpdateDropList(list);
                    break;
                case "ha_Pelvis_R":
                    pelvis_R?.UpdateDropList(list);
                    break;
                case "ha_Spine1_B":
                    spine1_B?.UpdateDropList(list);
                    break;
                case "load":
                    load?.UpdateDropList(list);
                    break;
                case "browse_animation":
                    // These three calls have no null check, so they require CreateWidget to have
                    // run.
                    browse_animation.UpdateDropList(list);
                    break;
                case "weapon":
                    weapon.UpdateDropList(list);
                    break;
                case "emotion":
                    emotion.UpdateDropList(list);
                    break;
            }
        }
    }
}
