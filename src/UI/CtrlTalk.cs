/*
 * Runs a branching dialogue. SetFirstTalk shows the opening line. After that, each click or option
 * choice evaluates the current line's behaviour, gathers the next lines whose conditions hold, and
 * shows either one message or a set of options. A line's condition is resolved by walking its
 * FailTalk chain until one line passes. The controller keeps the shown line in current and the
 * gathered candidates in satisfies, which the option choice indexes into; along the way it also
 * sets the speech bubble, the talker portrait and a one-shot NPC animation.
 */
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlTalk : CtrlFrom
    {
        private Talk current;

        /// <summary>
        /// Filled with the portrait name and an underscore plus the emotion. For example, portrait
        /// X with emotion General gives "Image/HalfProtrait/X_General.png".
        /// </summary>
        private const string halfProtraitPath = "Image/HalfProtrait/{0}{1}.png";

        private const int optionMaxCount = 4;

        private UITalk view;

        /// <summary>
        /// Animation started for the current talker. isFinish stays false while it plays, so a
        /// newer line knows to stop it first.
        /// </summary>
        private PlayNpcAnimationAction action;

        /// <summary>
        /// Next lines whose conditions passed. CheckNextTalkCondition rebuilds this list after each
        /// step.
        /// </summary>
        private List<Talk> satisfies = new List<Talk>();

        /// <summary>
        /// -1 means no option has been chosen, and OptionEnterNextTalk does nothing until the view
        /// sets a value.
        /// </summary>
        private int optionIndex = -1;

        private bool isFinish = true;

        public CtrlTalk(UITalk view)
        {
            this.view = view;
        }

        public int OptionIndex { set => optionIndex = value; }

        /// <summary>
        /// 由對話面板觸發的點擊 -> 進入下一個對話
        /// </summary>
        public void MessageEnterNextTalk()
        {
            UI.SetSpeechBubble(null, 0, false);
            // The current line's behaviour is evaluated before the conditions of its successors
            // are checked.
            current?.Behaviour?.GetValue();

            CheckNextTalkCondition();

            // If no successor passes, the dialogue is over and the panel closes.
            if (satisfies.Count == 0)
            {
                HideView();
            }
            else
            {
                Next();
            }
        }

        /// <summary>
        /// 點選選單時觸發的
        /// </summary>
        public void OptionEnterNextTalk()
        {
            if (optionIndex == -1) return;

            // Guards against an index past the gathered list. For example, three candidates allow
            // indexes 0 to 2.
            if (satisfies.Count - 1 < optionIndex) return;

            // The chosen option becomes current, so its own behaviour and NextTalk drive the step
            // that follows.
            current = satisfies[optionIndex];
            MessageEnterNextTalk();

            // Reset afterwards so that a repeated call without a new choice is ignored.
            optionIndex = -1;
        }

        private void HideView()
        {
            current = null;
            satisfies.Clear();
            view.Hide();
        }

        public void SetFirstTalk(Talk talk)
        {
            // The opening line goes through the same FailTalk fallback as later lines. If no line
            // in the chain passes, the panel closes at once.
            Talk satisfied = CheckTalkCondition(talk);
            if (satisfied == null)
                HideView();
            else
                SetMessageView(satisfied);
        }

        private void Next()
        {
            // The branch is taken from the line just shown, not from the candidates. A message
            // step shows only the first candidate, while an option step lists them all.
            switch (current.NextTalkType)
            {
                case TalkType.Message:
                    SetMessageView(satisfies[0]);
                    break;
                case TalkType.Option:
                    SetOptionView(satisfies);
                    break;
            }
        }

        private void SetMessageView(Talk talk)
        {
            if (talk == null) return;

            // Option lines are shown only through SetOptionView. A line typed as an option is
            // logged here and not displayed.
            if (talk.MessageType >= MessageType.OptionOne)
            {
                Debug.LogError(string.Format("走錯路, 遇到鬼, {0}這句對話不是Message, 是Option??", talk.Id));
                return;
            }

            MessageInfo info = new MessageInfo();

            if (talk.MessageType == MessageType.Dialog)
            {
                if (talk.Talker != null)
                {
                    CharacterExteriorData data = GameData.Exterior[talk.Talker.ExteriorId];
                    if (data != null)
                    {
                        //Talker的半身像
                        if (data.IsShowProtrait)
                        {
                            // The "g" format yields the emotion's enum name, so the suffix matches
                            // a file named after the emotion.
                            string path = string.Format(halfProtraitPath ,data.Protrait , "_" + talk.EmotionType.ToString("g"));
                            info.HalfProtrait = Resource.Load<Sprite>(path);
                        }

                        //Talker的名字
                        info.FullName = data.SurName + data.Name;

                        //Talker的氣泡
                        SetTalkEffect(talk.Talker.Id , data);
                    }
                }
                else //Talker == null
                {
                    // With no talker, this error text becomes the message, and the check below
                    // leaves it in place.
                    info.Message = "ERROR: 去填了TalkerId再來";
                }
            }

            //Talker的對話
            if (talk.MessageType != MessageType.Dialog || talk.Talker != null)
                info.Message = ReplaceMessage(talk.Message);

            view.UpdateMessage(info);

            // current is replaced only once the line is on screen, and PlayTalkerAnimation reads
            // it right after.
            current = talk;//改變current!

            PlayTalkerAnimation();
        }

        private void SetOptionView(List<Talk> list)
        {
            OptionInfo info = new OptionInfo();
            Talk talk;
            for (int i = 0; i < list.Count; i++)
            {
                talk = list[i];
                // Only option-typed candidates become entries. Because they sort to the front,
                // entry i matches satisfies[i] for OptionEnterNextTalk.
                if (talk.MessageType >= MessageType.OptionOne)
                    info.Options.Add(ReplaceMessage(talk.Message));
            }

            //Player的半身立繪
            CharacterExteriorData playerData = GameData.Exterior[GameConfig.Player];
            string path = string.Format(halfProtraitPath, playerData.Protrait, "_" + EmotionType.General.ToString());
            info.PlayerHalfProtrait = Resource.Load<Sprite>(path);
            view.UpdateOption(info);
        }

        /// <summary>
        /// 就是判斷下一個對話出現的條件，因為有可能會有碰撞點
        /// </summary>
        private void CheckNextTalkCondition()
        {
            satisfies.Clear();
            Talk satisfied;
            for (int i = 0; i < current.NextTalk.Count; i++)
            {
                satisfied = CheckTalkCondition(current.NextTalk[i]);
                if (satisfied != null)
                    satisfies.Add(satisfied);
            }
            // Sorts by MessageType in descending order, which puts every line at or above
            // OptionOne ahead of plain messages.
            satisfies.Sort((Talk a, Talk b) => -((int)a.MessageType).CompareTo((int)b.MessageType));
        }

        /// <summary>
        /// 判斷對話條件是否滿足
        /// </summary>
        /// <param name="talk"></param>
        /// <returns></returns>
        private Talk CheckTalkCondition(Talk talk)
        {
            // Caps the walk at 500 steps, so a FailTalk chain that loops back on itself cannot
            // hang the game.
            int timeout = 0;
            Talk candidate = talk;
            Talk result = null;

            while (result == null)
            {
                timeout++;
                if (timeout > 500)
                {
                    Debug.Log("卡在判斷對話條件的迴圈中.....");
                    break;
                }
                if (candidate == null) //如果全部條件都不滿足，那就直接結束對話流程
                {
                    break;
                }
                // A line with no condition always passes.
                bool isConditionPass = candidate.Condition == null || candidate.Condition.GetValue<bool>();
                if (isConditionPass)
                {
                    result = candidate;
                    break;
                }

                candidate = candidate.FailTalk;
            }

            return result;
        }

        private string ReplaceMessage(string str)
        {
            // StringTool.Replace only runs on text that contains a brace; any other text is
            // returned unchanged.
            if (str.Contains("{") || str.Contains("}"))
                return StringTool.Replace(str, true);
            else return str;
        }

        public void HideTalkEffect()
        {
            UI.SetSpeechBubble(null, 0, false);
        }

        /// <summary>
        /// 讓Talker冒出對話的泡泡
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="talker"></param>
        private void SetTalkEffect(string Id, CharacterExteriorData talker)
        {
            GameObject talkerGameObject = null;

            // In battle, the talker is looked up among the battle units and the camera follows the
            // first match. Outside battle, the talker is the model of the entity with that id.
            if (GameData.InBattle)
            {
                if (Game.BattleStateMachine != null)
                {
                    var talkers = Game.BattleStateMachine.BattleManager.GetUnitsById(Id);
                    if (talkers != null && talkers.Count > 0)
                    {
                        talkerGameObject = talkers[0].gameObject;

                        //把戰鬥的相機目標切換到Talker那去.
                        Game.MainCamera.Target = talkerGameObject.transform;
                    }
                }
            }
            else
            {
                //更新對話Talker位置
                var entity = EntityManager.GetEntity(Id);
                if (entity != null)
                {
                    talkerGameObject = entity.GetBaseComponent<Features.ObjectComponent>().Model;
                }
            }

            // If no object is resolved, the bubble is hidden rather than left on the previous
            // talker.
            if (talkerGameObject == null)
            {
                UI.SetSpeechBubble(null, 0, false);
            }
            else
                UI.SetSpeechBubble(talkerGameObject.transform, talker.Height, true);
        }

        private void PlayTalkerAnimation()
        {
            // Lines without an animation or a talker id leave any running animation alone.
            if (string.IsNullOrEmpty(current?.Animation) || string.IsNullOrEmpty(current?.TalkerId))
                return;
             
            // A still-playing animation from an earlier line is stopped before the new one starts.
            if (!isFinish)
            {
                action?.Stop();
            }
            AnimationCilpInfo aci = new AnimationCilpInfo();
            aci.ClipName = current.Animation;
            // Plays the clip once. onCompleted sets isFinish back to true, so the next line does
            // not need to stop it.
            aci.PlayType = AnimationPlayType.Times;
            aci.Value = 1;

            action = new PlayNpcAnimationAction();
            action.npcId = current.TalkerId;
            action.animationClipInfos = new List<AnimationCilpInfo>(){ aci };
            action.onCompleted += () => isFinish = true;
            isFinish = false;
            action.Start();

        }
    }
}
