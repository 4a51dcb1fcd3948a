/*
 * Edits one AnimatorEventNode in a panel that has a shared section plus one section each for
 * effect, audio, camera-shake and move events. Init builds every section once through
 * FenratroUILayout, then fills the drop-downs from asset folders and fixed name lists.
 * SetEventNodePanel stores the node, shows the section picked by its class name and copies its
 * values into the widgets. Most callbacks write straight back into currentNode, and effect edits
 * also move the preview point. The audio choice, color and try button go out through the public
 * delegates instead. A right click hides the panel.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using Fenratro;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Animation;
using Fenratro.Battle;
using Fenratro.Utility;

namespace Fenratro.UI
{

    public class WGEventNodePanel : UIWidget
    {
        /// <summary>
        /// Subscribed by the editor: OnNodeColorChange receives the chosen color's drop-down index,
        /// and OnSelectValue receives the node's type name with the chosen audio name.
        /// </summary>
        public System.Action<int> OnNodeColorChange;
        public System.Action<string, string> OnSelectValue;
        public System.Action<float> OnTimeOutChanged;
        public System.Action<bool> OnOnEmitReverseChanged;
        public System.Action OnTryPlayClick;

        /// <summary>
        /// The node being edited, set only by SetEventNodePanel and cleared by a right click. The
        /// callbacks cast it with as, so each expects the node to be of the type its section was
        /// shown for.
        /// </summary>
        AnimatorEventNode currentNode { get; set; }

        /// <summary>
        /// Preview helper found in the scene on the first Init and used by the effect callbacks,
        /// UpdateEffectView and OnClose.
        /// </summary>
        AnimEffectEditorInfo info;

        //Public Start
        public Transform PublicPoint;//基礎設定
        Text toggleTime;//事件發生時間
        WGDropDown nodeColor;//事件顏色
        Button tryPlay;//預覽事件
        //Public End

        //Effect Start
        public Transform EffectNode;//特效事件設定面版
        WGInputDropDown effectInputDropDown;//生成的特效名
        WGDropDown LinkPoint;//生成點
        WGInputField timeOut;// 結束時間。結束事件時的時間,-1則不會結束生成的特效
        WGVector3Field effectPosition;//特效位移
        WGVector3Field effectRotation;//特效旋轉
        WGVector3Field effectScale;//特效縮放
        Toggle ignoreParent;//是否忽略父物件,值為true時物件不會跟隨父物件移動 
        Toggle ignoreParentRotation;//是否忽略父物件的旋轉 
        Toggle isOnTarget;// 目標在自己的物件上
        Toggle isEmitter;// 播放子粒子系統
        WGDropDown TargetPoint;
        Toggle emitReverse;

        private List<string> AudioList = new List<string>();
        private List<string> EffectList = new List<string>();
        private List<string> LinkPointList = new List<string>();
        private List<string> ColorTextList = new List<string>();
        //Effect End


        //Audio Start
        public Transform AudioNode;//音檔事件設定面版
        WGInputDropDown audioInputDropDown;//播放的聲音檔案名稱
        Text audioPath;
        //Audio End

        //Shake Start
        public Transform ShakeNode;//震動事件設定面版
        WGInputField shakeDuration;//持續秒數
        WGInputField shakeLevel;// 震動震幅
        WGInputField shakeVibrato;//震動頻率
        //Shake End

        //Move Start
        public Transform MoveNode;
        WGInputField moveDuration;
        WGDropDown MoveTo;
        WGDropDown FaceTo;
        private List<string> MoveToList = new List<string>();
        private List<string> FaceToList = new List<string>();
        //Move End

        private string type;
        private bool isInit = false;
        public override void Init(UIController controller)
        {
            // This guard makes the whole method run once, including the widget Init calls, the
            // right-click subscription and the list filling. A later call with another controller
            // changes nothing.
            if (isInit) return;
            if (!isInit)
            { 
                // Sections are created before the widget Init calls and the list filling, which
                // use the fields these steps assign.
                createAudioPanel();
                createEffectPanel();
                createShakePanel();
                createMovePanel();
                createPublicPanel();
                isInit = true;
                // FindObjectOfType returns null when no AnimEffectEditorInfo is in the scene.
                info = FindObjectOfType<AnimEffectEditorInfo>();
            }

            effectInputDropDown.Init(controller);
            LinkPoint.Init(controller);
            TargetPoint.Init(controller);
            audioInputDropDown.Init(controller);
            nodeColor.Init(controller);
            MoveTo.Init(controller);
            FaceTo.Init(controller);

            // Subscribes OnClose so that a right click anywhere can close the panel.
            Game.UI.TouchController.OnMouseDown += OnClose;

            // Folder lists are read from disk here, once; UpdateEffectView and UpdateAudioNode
            // only reuse them.
            CreateAudioList();
            CreateEffectList();
            // nodeColor, LinkPoint, TargetPoint, MoveTo and FaceTo receive their lists in these
            // steps, so the create steps above must already have run.
            CreateColorList();
            CreateLinkPointList();
            CreateMoveToList();
            CreateFaceToList();
        }

        #region 面版初始化
         void createAudioPanel()
        {
            FenratroUILayout.BeginArea(Vector3.zero, AudioNode);
            //Audio Start
            audioInputDropDown = FenratroUILayout.InputDropDown("audioInputDropDown", "9000000", "9000004", Vector3.zero, _onAudioInputDropDownChanged);
            FenratroUILayout.Space(0, 10);
            audioPath = FenratroUILayout.LableFeild("audioPath", "9000005", Vector3.zero);
            FenratroUILayout.Space(0, 10);
            //Audio End
            FenratroUILayout.EndArea();//end Area
        }

        void createEffectPanel()
        {
            FenratroUILayout.BeginArea(Vector3.zero, EffectNode);
            effectInputDropDown = FenratroUILayout.InputDropDown("effectInputDropDown", "9000000", "9001001", 
                Vector3.zero, 
                _onEffectInputDropDownChanged);
            FenratroUILayout.Space(0, 10);
            LinkPoint = FenratroUILayout.DropDown("LinkPoint", "9001003", 
                Vector3.zero, 
                _onEffectLinkPointChanged);
            FenratroUILayout.Space(0, 10);
            timeOut = FenratroUILayout.InputField("timeOut", "9001006", 
                Vector3.zero,
                _onTimeOutChanged);
            FenratroUILayout.Space(0, 10);
            effectPosition = FenratroUILayout.Vector3Feild("effectPosition", "9001012",
                Vector3.zero, _onEffectPositionChanged);
            FenratroUILayout.Space(0, 10);
            effectRotation = FenratroUILayout.Vector3Feild("effectRotation", "9001013", 
                Vector3.zero, _onEffectRotationChanged);
            FenratroUILayout.Space(0, 10);
            effectScale = FenratroUILayout.Vector3Feild("effectScale", "9001014",
                Vector3.zero, _onEffectScaleChanged);
            FenratroUILayout.Space(0, 10);
            ignoreParent = FenratroUILayout.Toggle("ignoreParent", "9001007", 
                Vector3.zero,_onIgnorParentChanged);
            FenratroUILayout.Space(0, 10);
            ignoreParentRotation = FenratroUILayout.Toggle("ignoreParentRotation", "9001008", 
                Vector3.zero, _onParentRotationChanged);
            FenratroUILayout.Space(0, 10);
            isOnTarget = FenratroUILayout.Toggle("isOnTarget", "9001009", 
                Vector3.zero,_onIsOnTargetChanged);
            FenratroUILayout.Space(0, 10);
            TargetPoint = FenratroUILayout.DropDown("TargetPoint", "9001015", 
                Vector3.zero, _onAttachPartChanged);
            FenratroUILayout.Space(0, 10);
            isEmitter = FenratroUILayout.Toggle("isEmitter", "9001005", 
                Vector3.zero,_onIsEmitterChanged);
            FenratroUILayout.Space(0, 10);
            emitReverse = FenratroUILayout.Toggle("emitReverse", "9001010", 
                Vector3.zero, _onEmitReverseChanged);
            FenratroUILayout.Space(0, 10);
            FenratroUILayout.EndArea();//end Area
        }

        void createShakePanel()
        {
            FenratroUILayout.BeginArea(Vector3.zero, ShakeNode);
            shakeDuration = FenratroUILayout.InputField("shakeDuration", "9001006",
                            Vector3.zero, _onShakeDurationChanged);
            FenratroUILayout.Space(0, 10);
            shakeLevel = FenratroUILayout.InputField("shakeLevel", "9001006",
                            Vector3.zero, _onShakeLevelChanged);
            FenratroUILayout.Space(0, 10);
            shakeVibrato = FenratroUILayout.InputField("shakeVibrato", "9001006",
                            Vector3.zero, _onShakeVibratoChanged);
            FenratroUILayout.Space(0, 10);
            FenratroUILayout.EndArea();//end Area
        }

        void createMovePanel()
        {
            FenratroUILayout.BeginArea(Vector3.zero, MoveNode);
            moveDuration = FenratroUILayout.InputField("moveDuration", "9001016",
                            Vector3.zero, _onmoveDurationChanged);
            FenratroUILayout.Space(0, 10);
            MoveTo = FenratroUILayout.DropDown("MoveTo", "9001017", 
                Vector3.zero, _onMoveToChanged);
            FaceTo = FenratroUILayout.DropDown("FaceTo", "9001017",
                Vector3.zero, _onFaceToChanged);
            FenratroUILayout.EndArea();//end Area
        }

        void createPublicPanel()
        {
            FenratroUILayout.BeginArea(Vector3.zero, PublicPoint);
            toggleTime = FenratroUILayout.LableFeild("toggleTime", "9000200", Vector3.zero);
            FenratroUILayout.Space(0, 10);
            nodeColor = FenratroUILayout.DropDown("nodeColor", "9000201", Vector3.zero, OnColorChanged);
            FenratroUILayout.Space(0, 10);
            tryPlay = FenratroUILayout.Button("tryPlay", "9000202", Vector3.zero, onTryPlayClick, false);
            FenratroUILayout.EndArea();//end Area
        }
        #endregion
        #region 回調方法
        void _onEffectInputDropDownChanged(string val, int idx)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            // The drop-down text becomes the prefab name unchanged.
            node.prefabName = val;
        }
        void _onEffectLinkPointChanged(string text, int idx)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            // Stores a link name built from the position, not the shown text: idx 2 becomes
            // string.Format(PrefixLinkName, 2). The preview point then moves to match.
            node.relativePath = _linkName(idx);
            info.EffectPointPosition(node);
        }
        void _onTimeOutChanged(string text)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            float val = 0;
            // Text that doesn't parse leaves val at 0, so the timeout becomes 0. Parsing uses the
            // current culture.
            float.TryParse(text,out val);
            node.timeout = val;
        }
        void _onEffectPositionChanged(Vector3 position)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.position = position;
            // Each transform edit also moves the preview point, so the change shows at once.
            info.EffectPointPosition(node);
        }
        void _onEffectRotationChanged(Vector3 rotation)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.rotation = rotation;
            info.EffectPointPosition(node);
        }
        void _onEffectScaleChanged(Vector3 scale)
        {

            EffectEventNode node = currentNode as EffectEventNode;
            node.scale = scale;
            info.EffectPointPosition(node);
        }
        void _onIgnorParentChanged(bool check)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.ignoreParent = check;
        }
        void _onParentRotationChanged(bool check)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.ignoreParentRotation = check;
        }
        void _onIsOnTargetChanged(bool check)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.isOnTarget = check;

            // The target point, emitter and reverse widgets are shown only while this flag is on.
            TargetPoint.gameObject.SetActive(check);
            isEmitter.gameObject.SetActive(check);
            emitReverse.gameObject.SetActive(check);
        }
        void _onIsEmitterChanged(bool check)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.isEmitter = check;
        }
        void _onEmitReverseChanged(bool check)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            node.isEmitReverse = check;
        }
        void _onAttachPartChanged(string text, int idx)
        {
            EffectEventNode node = currentNode as EffectEventNode;
            // Uses the same index-to-name scheme as LinkPoint, since both drop-downs hold
            // LinkPointList.
            node.attachPointPath = _linkName(idx);
        }

        string _linkName(int idx)
        {
            // Position in LinkPointList is the only link identity kept: index i maps to
            // PrefixLinkName formatted with i.
            return string.Format(EffectEventNode.PrefixLinkName, idx);
        }

        /// <summary>
        /// 名稱為該路徑的連結點,路徑為空時為第一項
        /// </summary>
        int _linkIndex(string path)
        {
            // Inverts _linkName by trying each position 0 to 13: a path equal to _linkName(3)
            // gives 3, and a path built from a higher index also gives 0.
            for (int i = 0; i < LinkPointList.Count; i++)
                if (_linkName(i) == path)
                    return i;
            return 0;
        }

        void CreateAudioList()
        {
            // In the editor, Application.dataPath is the project's Assets folder. GetFiles
            // searches subfolders too and throws DirectoryNotFoundException if the folder is
            // missing.
            DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/Audio/Sound/Battle");
            FileInfo[] fileInfos = dir.GetFiles("*.wav", SearchOption.AllDirectories);
            for (int i = 0; i < fileInfos.Length; i++)
            {
                // Normalizes Windows separators, then keeps the part after Battle/ without the
                // extension: .../Audio/Sound/Battle/Hit/Slash.wav becomes Hit/Slash.
                string fn = fileInfos[i].FullName.Replace(@"\", "/");
                int startidx = fn.IndexOf("Battle");
                fn = fn.Substring(startidx);
                fn = fn.Replace("Battle/", "");
                fn = fn.Replace(".wav", "");
                AudioList.Add(fn);
            }
            // By name: not every file system lists a folder's files in that order.
            AudioList.Sort(StringComparer.Ordinal);
        }
        void CreateEffectList()
        {
            DirectoryInfo dir = new DirectoryInfo(Application.dataPath + "/Effects");
            FileInfo[] fileInfos = dir.GetFiles("*.prefab", SearchOption.AllDirectories);
            for (int i = 0; i < fileInfos.Length; i++)
            {
                // Same cut as the audio list: .../Effects/Fire/Burst.prefab becomes Fire/Burst,
                // with subfolders kept in the name.
                string fn = fileInfos[i].FullName.Replace(@"\", "/");
                int startidx = fn.IndexOf("Effects");
                fn = fn.Substring(startidx);
                fn = fn.Replace("Effects/", "");
                fn = fn.Replace(".prefab", "");
                EffectList.Add(fn);
            }
            // Ordinal order compares character codes, so upper-case names come before lower-case
            // ones.
            EffectList.Sort(StringComparer.Ordinal);
        }

        void CreateColorList()
        {
            // Only an entry's position matters: OnColorChanged forwards the index, and
            // SetEventNodePanel selects the entry by node.color.
            ColorTextList.Add("白色");
            ColorTextList.Add("青色");
            ColorTextList.Add("紅色");
            ColorTextList.Add("黑色");
            ColorTextList.Add("黃色");
            ColorTextList.Add("天藍");
            ColorTextList.Add("品紅");
            ColorTextList.Add("灰色");
            ColorTextList.Add("白色");
           
            nodeColor.UpdateDropList(ColorTextList);
        }

        void CreateLinkPointList()
        {
            // Position i is link i for _linkName and _linkIndex, so reordering or inserting
            // entries changes which link a stored path points to.
            LinkPointList.Add("腳下");
            LinkPointList.Add("頭");
            LinkPointList.Add("胸");
            LinkPointList.Add("腹部");
            LinkPointList.Add("左上臂");
            LinkPointList.Add("右上臂");
            LinkPointList.Add("左前臂");
            LinkPointList.Add("右前臂");
            LinkPointList.Add("左手");
            LinkPointList.Add("右手");
            LinkPointList.Add("左小腿");
            LinkPointList.Add("右小腿");
            LinkPointList.Add("左腳");
            LinkPointList.Add("右腳");
            // Both drop-downs share this list, so a link point and a target point use the same
            // indices.
            LinkPoint.UpdateDropList(LinkPointList);
            TargetPoint.UpdateDropList(LinkPointList);
        }

        void CreateMoveToList()
        {
            // The index is cast straight to BattleMoveEventNode.MoveTo, so these entries must
            // follow that enum's order.
            MoveToList.Add("自身原點");
            MoveToList.Add("目標前");
            MoveToList.Add("目標後");
            MoveTo.UpdateDropList(MoveToList);
        }
        void CreateFaceToList()
        {
            // Cast straight to BattleMoveEventNode.FaceTo, so these three entries must follow that
            // enum's order.
            FaceToList.Add("不轉向");
            FaceToList.Add("面對目標");
            FaceToList.Add("面對終點");
            FaceTo.UpdateDropList(FaceToList);
        }
        #endregion

        #region 用於更新面版顯示
        public void SetEventNodeTime(AnimatorEventNode node)
        {
            // A null node hides the whole panel and clears type, but leaves currentNode as it was.
            if (node == null)
            {
                gameObject.SetActive(false);
                type = "";
            }
            else
            {
                // The node's time fills the format text taken from the string table.
                toggleTime.text = string.Format(Game.Data.Get<StringTable>("9000006").Text, node.time.ToString());
            }
        }

        public void SetEventNodePanel(AnimatorEventNode node)
        {
            if (node == null)
            {
                gameObject.SetActive(false);
                type = "";
                return;
            }

            gameObject.SetActive(true);
            // Sections are chosen by exact class name, so a subclass of one of these node types
            // falls to default and shows no section.
            type = node.GetType().Name;
            currentNode = node;
            // The color is set for every node type, before the switch, since the shared section
            // stays visible.
            nodeColor.SetCurrent(node.color);

            switch (type)
            {
                case "DebugEventNode":
                // Debug and unknown nodes show only the shared section.
                default:
                    CloseAll();
                    break;
                case "EffectEventNode":
                    UpdateEffectView(node as EffectEventNode);
                    break;
                case "AudioEventNode":
                    UpdateAudioNode(node as AudioEventNode);
                    break;
                case "ShakeCameraEventNode":
                    UpdateShakeCameraEventNode(node as ShakeCameraEventNode);
                    break;
                case "BattleMoveEventNode":
                    UpdateBattleMoveEventNode(node as BattleMoveEventNode);
                    break;
            }
        }

        void _onAudioInputDropDownChanged(string text, int idx)
        {
            // Audio choices don't touch the node here; the type and text go to OnSelectValue for
            // the subscriber to apply.
            OnSelectValue?.Invoke(type, text);
        }
        void _onShakeDurationChanged(string text)
        {
            ShakeCameraEventNode node = currentNode as ShakeCameraEventNode;
            float val = 0;
            // Text that doesn't parse becomes 0.
            float.TryParse(text, out val);
            node.duration = val;
        }
        void _onShakeLevelChanged(string text)
        {
            ShakeCameraEventNode node = currentNode as ShakeCameraEventNode;
            float val = 0;
            float.TryParse(text, out val);
            node.level = val;
        }
        void _onShakeVibratoChanged(string text)
        {
            ShakeCameraEventNode node = currentNode as ShakeCameraEventNode;
            int val = 0;
            // Vibrato is an integer, so text such as 2.5 fails to parse and stores 0.
            int.TryParse(text, out val);
            node.vibrato = val;
        }
        void _onmoveDurationChanged(string text)
        {
            BattleMoveEventNode node = currentNode as BattleMoveEventNode;
            float val = 0;
            float.TryParse(text, out val);
            node.MoveTime = val;
        }
        void _onMoveToChanged(string name, int idx)
        {
            BattleMoveEventNode node = currentNode as BattleMoveEventNode;
            // The drop-down index is cast directly to the enum, the inverse of
            // UpdateBattleMoveEventNode.
            node.Move = (BattleMoveEventNode.MoveTo)idx;
        }
        void _onFaceToChanged(string name, int idx)
        {
            BattleMoveEventNode node = currentNode as BattleMoveEventNode;
            node.Face = (BattleMoveEventNode.FaceTo)idx;
        }
        #endregion

        void OnColorChanged(string text, int idx)
        {
            // Sends the drop-down index, not the text.
            OnNodeColorChange?.Invoke(idx);
        }

        void onTryPlayClick()
        {
            OnTryPlayClick?.Invoke();
        }

        void OnClose(float x, float y,UnityEngine.EventSystems.PointerEventData.InputButton btn)
        {
            // Only the right mouse button closes the panel; any other press is ignored.
            if (btn != UnityEngine.EventSystems.PointerEventData.InputButton.Right)
                return;
            gameObject.SetActive(false);
            currentNode = null;
            // Also hides the effect preview point that the effect section placed.
            info.HideEffectPoint();
        }

        

        void UpdateEffectView(EffectEventNode node,bool updateList = true)
        {
            // Every Update method first hides all sections, so only the one for this node type
            // shows.
            CloseAll();
            EffectNode.gameObject.SetActive(true);
            // Every call shown uses the default true, so the effect list is refilled each time an
            // effect node is selected.
            if (updateList)
                effectInputDropDown.UpdateDropList(EffectList);
            effectInputDropDown.SetCurrent(node.prefabName);
            // 重新填入連結點清單(如特效清單),未設定連結點的節點只顯示第一項,不會被寫入
            LinkPoint.UpdateDropList(LinkPointList);
            TargetPoint.UpdateDropList(LinkPointList);
            LinkPoint.SetCurrent(_linkIndex(node.relativePath));
            TargetPoint.SetCurrent(_linkIndex(node.attachPointPath));
            // ToString uses the current culture, as float.TryParse does in the callbacks.
            timeOut.SetText(node.timeout.ToString());
            effectPosition.SetValue(node.position);
            effectRotation.SetValue(node.rotation);
            effectScale.SetValue(node.scale);
            ignoreParent.isOn = node.ignoreParent;
            ignoreParentRotation.isOn = node.ignoreParentRotation;
            isOnTarget.isOn = node.isOnTarget;
            isEmitter.isOn = node.isEmitter;
            emitReverse.isOn = node.isEmitReverse;
            // Places the preview point for the node just loaded.
            info.EffectPointPosition(node);
        }

        void UpdateAudioNode(AudioEventNode node, bool updateList = true)
        {
            CloseAll();
            AudioNode.gameObject.SetActive(true);
            if (updateList)
                audioInputDropDown.UpdateDropList(AudioList);
            // The list holds the names under Audio/Sound/Battle, as CreateAudioList cuts them.
            audioInputDropDown.SetCurrent(node.clipPath.Replace("Audio/Sound/Battle/", "").Replace(".wav", ""));
            // The label shows the full stored path, for example Audio/Sound/Battle/Hit/Slash.wav,
            // while the drop-down shows Hit/Slash.
            audioPath.text = node.clipPath;
        }

        void UpdateShakeCameraEventNode(ShakeCameraEventNode node)
        {
            CloseAll();
            ShakeNode.gameObject.SetActive(true);
            shakeDuration.SetText(node.duration.ToString());
            shakeLevel.SetText(node.level.ToString());
            shakeVibrato.SetText(node.vibrato.ToString());
        }

        void UpdateBattleMoveEventNode(BattleMoveEventNode node)
        {
            CloseAll();
            MoveNode.gameObject.SetActive(true);
            moveDuration.SetText(node.MoveTime.ToString());
            // Enum values become drop-down positions, matching how _onMoveToChanged and
            // _onFaceToChanged cast them back.
            MoveTo.SetCurrent((int)node.Move);
            FaceTo.SetCurrent((int)node.Face);
        }

        void CloseAll()
        {
            // The shared PublicPoint section is left on.
            AudioNode.gameObject.SetActive(false);
            EffectNode.gameObject.SetActive(false);
            ShakeNode.gameObject.SetActive(false);
            MoveNode.gameObject.SetActive(false);
        }

        void OnEmitReverse(bool val)
        {
            OnOnEmitReverseChanged?.Invoke(val);
        }

    }
}
