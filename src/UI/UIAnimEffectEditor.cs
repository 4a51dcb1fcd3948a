/*
 * Drives the editor form for animation effects. On Awake it creates CtrlAnimEffectEditor, builds
 * the input panel whose widgets call the controller directly, and subscribes controller handlers
 * to the event-node panel, play bar and time slider. The controller reports back through
 * UpdateView, whose name argument picks which part of the screen to refresh from the
 * ModelAnimEffectEditor sender. Event nodes on the timeline are clones of the EventNode template
 * kept in EventNodeList, placed by their time and recolored by matching node. Update hands every
 * frame to the controller.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Fenratro;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;
using Fenratro.Animation;

namespace Fenratro.UI
{
    public class UIAnimEffectEditor : UIForm, IView
    {
        public GameObject Info;
        public WGPlayerBar PlayBar;
        public Slider TimeBar;
        public WGEventNode EventNode;
        /// <summary>
        /// Holds every clone made by _createWGEventNode; _clearEventNode and _setNodeColor work
        /// only on this list, never on the template.
        /// </summary>
        public List<WGEventNode> EventNodeList = new List<WGEventNode>();
        public Transform InfoStart;

        private WGInputField EffectID;
        private WGCheckInputDropDown EffectDesList;
        private WGDropDown AttackerList;
        private WGDropDown DefenderList;
        private WGDropDown DefenderDistance;
        private WGInputDropDown AnimList;
        private WGCheckInputDropDown EventList;
        private Text warringText;

        public WGEventNodePanel EventNodePanel;
        public WGUserSetPanel UserSetPanel;

        private CtrlAnimEffectEditor Controller
        {
            get;
            set;
        }
        

        protected override void Awake()
        {
            base.Awake();
            // Created first, because CreateInfoPanel and every Init call below take it or its
            // methods as callbacks.
            Controller = new CtrlAnimEffectEditor(this);
            EventNodePanel.Init(Controller);
            UserSetPanel.Init(Controller);

            // Must come before AnimList, EventList and EffectDesList get their Init calls, since
            // those fields are assigned here.
            CreateInfoPanel();
            
            // Second Init on the panel; WGEventNodePanel.Init returns at once after its first run.
            EventNodePanel.Init(Controller);
            AnimList.Init(Controller);
            EventList.Init(Controller);
            EffectDesList.Init(Controller);

            EventNodePanel.OnSelectValue += Controller.OnEventNodePanelChange;
            EventNodePanel.OnNodeColorChange += Controller.OnNodeColorChange;
            EventNodePanel.OnTryPlayClick += Controller.OnTryPlayClick;

            PlayBar.PlayBarClick += Controller.OnPlayBarClick;
            // Dragging the slider scrubs the animation through OnTimeBarChange.
            TimeBar.onValueChanged.AddListener(OnTimeBarChange);

            // Runs once every widget and handler is in place, so whatever it triggers can reach
            // them.
            Controller.RefreshAll();
        }

        protected void CreateInfoPanel()
        {
            // Widgets created between BeginArea and EndArea are laid out under InfoStart in call
            // order, separated by the Space gaps.
            FenratroUILayout.BeginArea(Vector3.zero, InfoStart);

            EffectID = FenratroUILayout.InputField("EffectID", "9000100", new Vector3(0, 30, 0), Controller.OnEffectIDInput);
            FenratroUILayout.Space(0, 10);
            EffectDesList = FenratroUILayout.CheckInputDropDown("EffectDesList", "9000000", "9000102", "9000103", new Vector3(0, 30, 0), Controller.OnLoadClick);
            FenratroUILayout.Space(0, 10);
            AnimList = FenratroUILayout.InputDropDown("AnimList", "9000000", "9000001", new Vector3(0, 30, 0), Controller.OnAnimSelect);
            FenratroUILayout.Space(0, 10);
            EventList = FenratroUILayout.CheckInputDropDown("EventList", "9000000", "9000003", "9000002", new Vector3(0, 30, 0), Controller.OnAddEvent);
            FenratroUILayout.Space(0, 10);

            string[] btnTxts = new string[]
            {
                "9000101","9000104",
            };
            UnityEngine.Events.UnityAction[] btnFuncs = new UnityEngine.Events.UnityAction[]
            {
                Controller.OnNewBtnClick, Controller.OnSaveBtnClick
            };
            WGButtonBar BtnBar = FenratroUILayout.ButtonBar("ButtonBar",200,30, new Vector3(0, 30, 0), btnTxts, btnFuncs);

            FenratroUILayout.Space(0, 50);
            // Starts empty; SetWarringText fills it, drawn in red from the top-left corner.
            warringText = FenratroUILayout.LableFeild("warringText", "", new Vector3(0, 30, 0));
            warringText.color = Color.red;
            warringText.lineSpacing = -1;
            warringText.alignment = TextAnchor.UpperLeft;

            FenratroUILayout.EndArea();//end Area
        }

        public void OnTimeBarChange(float normalizedTime)
        {
            Controller.PlayAnimation(normalizedTime,false);
        }

        public void SetWarringText(string text)
        {
            warringText.text = text;
        }

        public void UpdateView(object sender, string name)
        {
            // sender is read as the ModelAnimEffectEditor, and every case takes its data from it;
            // names not listed here are ignored.
            var model = sender as ModelAnimEffectEditor;
            switch (name)
            {
                case "AnimList":
                    UpdateList(AnimList, model.AnimationList);
                    break;
                case "EventList":
                    UpdateList(EventList, model.EventList);
                    break;
                case "EffectDesList":
                    UpdateList(EffectDesList, model.EffectDesList);
                    break;
                case "NewEvent":
                    // Rebuilds the whole timeline: old clones are destroyed first, then one clone
                    // is made for each event in the track.
                    _clearEventNode();
                    foreach (AnimatorEventNode node in model.AnimEventTrack.EventList)
                        _addEventNode(node);
                    break;
                case "EventNodePanel":
                    EventNodePanel.SetEventNodePanel(model.CurrentEventNode);
                    EventNodePanel.SetEventNodeTime(model.CurrentEventNode);
                    break;
                case "EventNodeTime":
                    EventNodePanel.SetEventNodeTime(model.CurrentEventNode);
                    break;
                case "NodeColor":
                    _setNodeColor(model.CurrentEventNode);
                    break;
                case "PlayBar":
                    PlayBar.UpdatePlayBar(model);
                    // Writing the slider value fires its onValueChanged when the value differs,
                    // which calls OnTimeBarChange and replays at that time; PlayBarNoTime updates
                    // the bar without touching the slider.
                    TimeBar.value = model.normalizedTime;
                    break;
                case "PlayBarNoTime":
                    PlayBar.UpdatePlayBar(model);
                    break;
            }
        }

        void UpdateList(WGInputDropDown drop, List<string> list)
        {
            drop.UpdateDropList(list);
        }

        void _addEventNode(AnimatorEventNode node)
        {
            WGEventNode wgnode = _createWGEventNode();
            // Each clone reports its own clicks and drags to the controller.
            wgnode.OnNodeClick += Controller.OnEventNodeClick;
            wgnode.OnNodeDrag += Controller.OnEventNodeDrag;
            float maxTime = Controller.Model.maxTime;
            // x is the node's share of the clip length scaled to the bar: time 0.5 of a maxTime of
            // 2 lands a quarter of MaxTimeBar along. A maxTime of 0 puts every node at 0 instead
            // of dividing by zero.
            wgnode.SetEventNode(node, new Vector3(maxTime > 0 ? node.time / maxTime * CtrlAnimEffectEditor.MaxTimeBar : 0, 0, 0));
            _setNodeColor(node);
        }

        void _clearEventNode()
        {
            for (int i = 0; i < EventNodeList.Count; i++)
                _delEventNode(EventNodeList[i]);

            // The list is cleared only after the loop, so indices stay valid while the clones are
            // destroyed.
            EventNodeList.Clear();
        }

        void _delEventNode(WGEventNode wgnode)
        {
            // DestroyImmediate removes the clone at once instead of at the end of the frame.
            DestroyImmediate(wgnode.gameObject);
        }

        WGEventNode _createWGEventNode()
        {
            GameObject newnode = Instantiate(EventNode.gameObject);
            // Setting transform.parent keeps the world scale and position, so the local scale and
            // position are reset afterwards.
            newnode.transform.parent = EventNode.transform.parent;
            newnode.transform.localScale = Vector3.one;
            newnode.transform.localPosition = Vector3.zero;

            WGEventNode node = newnode.GetComponent<WGEventNode>();

            // Registered here so that clearing and recoloring can find it.
            EventNodeList.Add(node);
            return node;
        }

        void _setNodeColor(AnimatorEventNode node)
        {
            // Matches by reference, so every clone bound to that node takes its color.
            foreach (WGEventNode wgnode in EventNodeList)
                if (wgnode.node == node)
                    wgnode.SetColor(node.color);
        }

        void Update()
        {
            Controller.Update();
        }

    }

}
