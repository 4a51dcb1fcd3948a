/*
 * Describes one line of dialogue: who speaks, with what emotion, the message and its type, an
 * animation, a condition graph and a behaviour graph, plus links to a failure talk and a next
 * talk. Properties backed by private fields raise OnPropertyChanged only on a real change.
 * TalkerId, FailTalkId and NextTalkId are plain public fields with no notification. Each id field
 * carries a LinkTo attribute naming one of the hidden fields at the end (Talker, FailTalk,
 * NextTalk), which hold object references.
 */
using FileHelpers;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fenratro.Data
{
    public class Talk : Item
    {
        [FieldOrder(30), FieldConverter(typeof(Converter.EnumConverter<EmotionType>))]
        private EmotionType emotionType;
        [FieldOrder(100), FieldConverter(typeof(Converter.EnumConverter<MessageType>))]
        private MessageType messageType;
        [FieldOrder(200), FieldConverter(typeof(Converter.EnumConverter<TalkType>))]
        private TalkType nextTalkType;
        [FieldOrder(400)]
        private string animation;
        [FieldOrder(1000), FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        private Flow.BaseFlowGraph _condition;
        [FieldOrder(1100), FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        private Flow.BaseFlowGraph _behaviour;
        [FieldOrder(110)]
        private string message = string.Empty;

        [DisplayName("NPC 編號(說話的人)"), FieldOrder(10), LinkTo("Talker")]
        public string TalkerId;

        [DisplayName("情感"), FieldOrder(30), FieldConverter(typeof(Converter.EnumConverter<EmotionType>))]
        public EmotionType EmotionType
        {
            get => emotionType;
            set
            {
                // Enum comparison with ==, so selecting the current emotion again raises nothing.
                if (emotionType == value) return;
                emotionType = value;
                OnPropertyChanged(nameof(EmotionType));
            }
        }

        [DisplayName("訊息類型"), FieldOrder(100), FieldConverter(typeof(Converter.EnumConverter<MessageType>))]
        public MessageType MessageType
        {
            get => messageType;
            set
            {
                if (messageType == value) return;
                messageType = value;
                OnPropertyChanged(nameof(MessageType));
            }
        }

        [DisplayName("訊息"), FieldOrder(110)]
        public string Message
        {
            get => message;
            set
            {
                if (string.Equals(message, value)) return;
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Defaults to an empty string, as NextTalkId does.
        /// </summary>
        [DisplayName("條件失敗對話編號"), FieldOrder(150), LinkTo("FailTalk")]
        public string FailTalkId = string.Empty;

        [DisplayName("下一個對話類型"), FieldOrder(200), FieldConverter(typeof(Converter.EnumConverter<TalkType>))]
        public TalkType NextTalkType
        {
            get => nextTalkType;
            set
            {
                if (nextTalkType == value) return;
                nextTalkType = value;
                OnPropertyChanged(nameof(NextTalkType));
            }
        }

        [DisplayName("下一個對話"), FieldOrder(210), LinkTo("NextTalk")]
        public string NextTalkId = string.Empty;

        [DisplayName("動畫"), FieldOrder(400)]
        public string Animation
        {
            get => animation;
            set
            {
                if (string.Equals(animation, value)) return;
                animation = value;
                OnPropertyChanged(nameof(Animation));
            }
        }

        [DisplayName("條件"), FieldOrder(1000)]
        [FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        public Flow.BaseFlowGraph Condition
        {
            get => _condition;
            set
            {
                // Editing the current graph in place bypasses this setter, so only assigning a
                // different graph can notify.
                if (_condition == value) return;
                _condition = value;
                OnPropertyChanged(nameof(Condition));
            }
        }

        [DisplayName("行為"), FieldOrder(1100)]
        [FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        public Flow.BaseFlowGraph Behaviour
        {
            get => _behaviour;
            set
            {
                if (_behaviour == value) return;
                _behaviour = value;
                OnPropertyChanged(nameof(Behaviour));
            }
        }

        /// <summary>
        /// Marked FieldHidden, unlike the string ids that name these fields through LinkTo.
        /// </summary>
        [FieldHidden, Flow.Filter]
        public Npc Talker;

        [FieldHidden, Flow.Filter]
        public Talk FailTalk;

        /// <summary>
        /// A list, although NextTalkId is a single string; it starts empty rather than null.
        /// </summary>
        [FieldHidden, Flow.Filter]
        public List<Talk> NextTalk = new List<Talk>();
    }
}
