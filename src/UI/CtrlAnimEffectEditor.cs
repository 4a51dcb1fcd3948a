/*
 * Runs an editor for animation event tracks. The view forwards its button, list and drag events to
 * this controller, which changes the ModelAnimEffectEditor it builds and then calls Model.Refresh
 * with a key that tells the registered view what to redraw. A track is read from a JSON file under
 * Resources into Model.AnimEventTrack. Nodes are then added, dragged and selected on it, and it is
 * saved back to that file with its ID recorded in EffectList.txt. During playback, Update advances
 * Model.nowTime each frame while playing and not paused, and PlayAnimation poses the scene's
 * attacker at a normalized time.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Animation;
using Fenratro.Actor;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlAnimEffectEditor : UIController
    {


        /// <summary>
        /// Width of the track bar in the units OnEventNodeDrag receives; on a 2 s clip a drag value
        /// of 500 maps to 500 / 1000 * 2 = 1 s.
        /// </summary>
        public const float MaxTimeBar = 1000;
        public ModelAnimEffectEditor Model;
        /// <summary>
        /// Found once in the constructor, so an AnimEffectEditorInfo must already be in the scene
        /// then; loading, animation changes, playback and try-play all read its attacker.
        /// </summary>
        private AnimEffectEditorInfo info;
        /// <summary>
        /// Updated on every keystroke of the ID field; saving does nothing while it is null or
        /// empty.
        /// </summary>
        private string effectID;

        public UIAnimEffectEditor View { get { return base.View as UIAnimEffectEditor; } set { base.View = value; } }

        public CtrlAnimEffectEditor(IView view) : base(view)
        {
            info = UnityEngine.Object.FindObjectOfType<AnimEffectEditorInfo>();
            Model = new ModelAnimEffectEditor();
            // The view must be registered before any Refresh call can reach it.
            Model.RegisteredView(view);
        }

        public void RefreshAll()
        {
            Model.Refresh("AnimList");
            Model.Refresh("EventList");
            Model.Refresh("EffectDesList");
            Model.Refresh("ModelList");
        }

        public void OnEffectIDInput(string text)
        {
            effectID = text;
        }

        /// <summary>The file of a track in the Resources folder the game reads tracks from (GameConfig.EffectPathFormat).</summary>
        static string EffectFile(string id)
        {
            return Application.dataPath + "/Resources/" + string.Format(GameConfig.EffectPathFormat, id);
        }

        public void OnNewBtnClick()
        {
            // Empties the current track's node list in place; the track's ClipName and the clip
            // length stay as they were.
            Model.AnimEventTrack.EventList.Clear();
            Model.Refresh("NewEvent");
        }

        public void OnSaveBtnClick()
        {
            if (string.IsNullOrEmpty(effectID))
                return;
            // Overwrites any existing file for this ID.
            File.WriteAllText(EffectFile(effectID), JsonConvert.SerializeObject(Model.AnimEventTrack, AnimatorEventTrack.SerializeSetting));
            // ActorController.Initial loads the tracks that EffectList.txt names.
            string list = Application.dataPath + "/Resources/" + GameConfig.EffectPath + "EffectList.txt";
            // EffectList.txt must already exist, since File.ReadAllLines throws when the file is
            // missing.
            var names = File.ReadAllLines(list).ToList();
            // The string match is exact and case-sensitive, so saving the same ID again adds no
            // second line.
            if (!names.Contains(effectID))
                File.WriteAllLines(list, names.Append(effectID));
            // Keeps the model's load list in step without rescanning the folder.
            if (!Model.EffectDesList.Contains(effectID))
                Model.EffectDesList.Add(effectID);
            Model.Refresh("EffectDesList");
        }

        public void OnLoadClick(string name, int idx)
        {
            // A name whose file is missing leaves the loaded track untouched.
            if (!File.Exists(EffectFile(name)))
                return;
            Model.AnimEventTrack = AnimatorEventTrack.Load(File.ReadAllText(EffectFile(name)));
            // A track with no clip name keeps the attacker's current clip and Model.maxTime.
            if (!string.IsNullOrEmpty(Model.AnimEventTrack.ClipName))
                ChangeAnimation(info.AttackerController, Model.AnimEventTrack.ClipName);
            Model.Refresh("NewEvent");
        }

        public void OnAttackerSelect(string name, int idx)
        {

        }

        public void OnDefenderSelect(string name, int idx)
        {

        }

        public void OnDefenderDistanceSelect(string name, int idx)
        {

        }

        public void OnAnimSelect(string name, int idx)
        {
            Model.nowAnimName = name;
            ChangeAnimation(info.AttackerController, name );
        }

        public void OnAddEvent(string name, int idx)
        {
            AnimatorEventNode node;
            // idx is the row in Model.EventList, which the model fills in enum order; 0, or any
            // value outside the enum, gives a DebugEventNode.
            switch ((ModelAnimEffectEditor.EventNodeType)idx)
            {
                case ModelAnimEffectEditor.EventNodeType.Effect: node = new EffectEventNode(); break;
                case ModelAnimEffectEditor.EventNodeType.Audio: node = new AudioEventNode(); break;
                case ModelAnimEffectEditor.EventNodeType.Hit: node = new BattleAttackEventNode(); break;
                case ModelAnimEffectEditor.EventNodeType.Shake: node = new ShakeCameraEventNode(); break;
                case ModelAnimEffectEditor.EventNodeType.Move: node = new BattleMoveEventNode(); break;
                default: node = new DebugEventNode(); break;
            }
            // A new node sits at the playhead.
            node.time = Model.nowTime;
            Model.AnimEventTrack.EventList.Add(node);
            // Keeps nodes ordered by time; List.Sort is not stable, so nodes with equal times may
            // swap places.
            Model.AnimEventTrack.EventList.Sort((a, b) => a.time.CompareTo(b.time));
            Model.Refresh("NewEvent");
            // Selects the new node so the panel shows it at once.
            OnEventNodeClick(node);
        }

        public void OnEventNodeClick(AnimatorEventNode node)
        { 
            Model.CurrentEventNode = node;
           
            Model.Refresh("EventNodePanel");
        }

        public void OnEventNodeDrag(float val)
        {
            // The dragged widget's x on the track, as _addEventNode places a node by its time.
            Model.CurrentEventNode.time = val / MaxTimeBar * Model.maxTime;
            // Re-sorts because a drag can move the node past its neighbours; a node must be
            // selected first.
            Model.AnimEventTrack.EventList.Sort((a, b) => a.time.CompareTo(b.time));
            Model.Refresh("EventNodeTime");
        }

        public void OnEventNodePanelChange(string type, string value)
        {
            // The panel's sound list holds the names under Audio/Sound/Battle.
            if (type == "AudioEventNode")
                ((AudioEventNode)Model.CurrentEventNode).clipPath = "Audio/Sound/Battle/" + value + ".wav";
        }

        public void OnNodeColorChange(int color)
        {
            Model.CurrentEventNode.color = color;
            Model.Refresh("NodeColor");
        }

        public void OnTryPlayClick()
        {
            // Runs the selected node on the attacker straight away, whatever the playhead time.
            Model.CurrentEventNode.Execute(info.AttackerModel);
        }

        public void ChangeAnimation(ActorController actor,string name)
        {
            AnimationClip clip = actor.GetAnimationClip(name);
            // An unknown clip name returns before anything changes.
            if (clip == null)
                return;
            actor["editor"] = clip;
            Model.AnimEventTrack.ClipName = name;
            // Setting maxTime also notifies normalizedTime, since that value is derived from it.
            Model.maxTime = clip.length;
            Model.Refresh("PlayBar");
        }

        public void PlayAnimation(float normalizedTime,bool userCtrl = false)
        {
            info.AttackerController.PlayAnimation(normalizedTime, Model.AnimEventTrack, Model.isPlay, Model.isPause);
            // Values outside 0..1 make the model reset to 0; otherwise nowTime becomes maxTime *
            // normalizedTime.
            Model.normalizedTime = normalizedTime;
            Model.Refresh("PlayBarNoTime");
        }

        public void OnPlayBarClick(GameObject go)
        {
            // A GameObject other than the three buttons toggles nothing but still re-poses the
            // attacker.
            if (go == View.PlayBar.BtnPlay.gameObject)
                Model.isPlay = !Model.isPlay;
            else if (go == View.PlayBar.BtnPause.gameObject)
                Model.isPause = !Model.isPause;
            else if (go == View.PlayBar.BtnLoop.gameObject)
                Model.isLoop = !Model.isLoop;
            // Poses the attacker at the current time; a track that plays runs the events due by then.
            PlayAnimation(Model.normalizedTime);
        }

        public void Update()
        {
            if (!Model.isPlay||Model.isPause) return;

            // At speed 1 and 60 fps this adds about 0.0167 s per frame.
            Model.nowTime += Time.deltaTime * Model.animSpeed;

            if (Model.nowTime >= Model.maxTime)
            {
                if (Model.isLoop)
                    Model.nowTime -= Model.maxTime;
                else
                {
                    // Without looping, playback rewinds to the start and stops.
                    Model.nowTime = 0;
                    Model.isPlay = false;
                }
            }

            Model.Refresh("PlayBar");
        }
    }
}
