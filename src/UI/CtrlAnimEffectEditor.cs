using System;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Animation;
using Fenratro.Actor;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlAnimEffectEditor : UIController
    {


        public const float MaxTimeBar = 1000;
        public ModelAnimEffectEditor Model;
        private AnimEffectEditorInfo info;

        public UIAnimEffectEditor View { get { return base.View as UIAnimEffectEditor; } set { base.View = value; } }

        public CtrlAnimEffectEditor(IView view) : base(view)
        {
            info = UnityEngine.Object.FindObjectOfType<AnimEffectEditorInfo>();
            Model = new ModelAnimEffectEditor();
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
        }

        public void OnNewBtnClick()
        {
            Model.AnimEventTrack.EventList.Clear();
            Model.Refresh("NewEvent");
        }

        public void OnSaveBtnClick()
        {
           
        }

        public void OnLoadClick(string name, int idx)
        {
           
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
 
        }

        public void OnEventNodeClick(AnimatorEventNode node)
        { 
            Model.CurrentEventNode = node;
           
            Model.Refresh("EventNodePanel");
        }

        public void OnEventNodeDrag(float val)
        {
            
        }

        public void OnEventNodePanelChange(string type, string value)
        {
  
        }

        public void OnNodeColorChange(int color)
        {
          
        }

        public void OnTryPlayClick()
        {
            Model.CurrentEventNode.Execute(info.AttackerModel);
        }

        public void ChangeAnimation(ActorController actor,string name)
        {
            
        }

        public void PlayAnimation(float normalizedTime,bool userCtrl = false)
        {
            info.AttackerController.PlayAnimation(normalizedTime, Model.AnimEventTrack, Model.isPlay, Model.isPause);
            Model.normalizedTime = normalizedTime;
            Model.Refresh("PlayBarNoTime");
        }

        public void OnPlayBarClick(GameObject go)
        {
           
        }

        public void Update()
        {
            if (!Model.isPlay||Model.isPause) return;

            Model.nowTime += Time.deltaTime * Model.animSpeed;

            if (Model.nowTime >= Model.maxTime)
            {
                if (Model.isLoop)
                    Model.nowTime -= Model.maxTime;
                else
                {
                    Model.nowTime = 0;
                    Model.isPlay = false;
                }
            }

            Model.Refresh("PlayBar");
        }
    }
}
