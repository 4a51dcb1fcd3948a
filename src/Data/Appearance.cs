/*
 * Describes how a character looks: a description, gender, body size, a base model, part ids for
 * hair, head and body, a body colour set, and attachment ids for the hands, the front and sides of
 * the pelvis and the back. DelimitedRecord marks the class as a tab-separated record. The
 * FieldOrder numbers on the private fields set the column order: 10 through 80 for the core look
 * and 510 through 560 for the attachments. The enums and the colour set go through dedicated
 * converters. Every property setter returns early on an unchanged value and otherwise raises
 * OnPropertyChanged from Item with its own name.
 */
using System.ComponentModel;
using FileHelpers;
using UnityEngine;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    [DelimitedRecord("\t")]
    public class Appearance : Item
    {
        /// <summary>
        /// All string fields start as string.Empty rather than null, so a fresh Appearance reads as
        /// having no part set instead of holding a null reference.
        /// </summary>
        [FieldOrder(10)]
        private string description = string.Empty;
        /// <summary>
        /// Gender and Size start at Male and S. Each passes through an EnumConverter for its own
        /// enum type when it is read or written as a column.
        /// </summary>
        [FieldConverter(typeof(EnumConverter<Gender>)), FieldOrder(20)]
        private Gender gender = Gender.Male;
        [FieldConverter(typeof(EnumConverter<Size>)), FieldOrder(30)]
        private Size size = Size.S;
        [FieldOrder(40)]
        private string elementModel = string.Empty;
        [FieldOrder(50)]
        private string hair = string.Empty;
        [FieldOrder(60)]
        private string head = string.Empty;
        [FieldOrder(70)]
        private string body = string.Empty;
        /// <summary>
        /// The colour set is stored in one column as JSON through
        /// JsonConverter&lt;ColorChannel&gt;, and the Color properties inside it use
        /// ShortColorConverter. It starts as a new ColorChannel, so BodyColor stays non-null until
        /// something assigns null.
        /// </summary>
        [FieldOrder(80), FieldConverter(typeof(JsonConverter<ColorChannel>))]
        private ColorChannel bodyColor = new ColorChannel();
        /// <summary>
        /// The FieldOrder numbers jump from 80 to 510 here. Fields are ordered by number, so these
        /// six columns still follow BodyColor directly. New core columns can take numbers in the
        /// gap without shifting the attachments.
        /// </summary>
        [FieldOrder(510)]
        private string hand_L = string.Empty;
        [FieldOrder(520)]
        private string hand_R = string.Empty;
        [FieldOrder(530)]
        private string pelvis_F = string.Empty;
        [FieldOrder(540)]
        private string pelvis_L = string.Empty;
        [FieldOrder(550)]
        private string pelvis_R = string.Empty;
        [FieldOrder(560)]
        private string spine1_B = string.Empty;

        [FieldOrder(10)]
        [DisplayName("描述")]
        public string Description
        {
            get { return description; }
            set
            {
                if (description == value)
                    return;

                description = value;

                OnPropertyChanged(nameof(Description));
            }
        }

        [DisplayName("性別")]
        [FieldConverter(typeof(EnumConverter<Gender>))]
        [FieldOrder(20)]
        public Gender Gender
        {
            get { return gender; }
            set
            {
                if (gender == value)
                    return;

                gender = value;

                OnPropertyChanged(nameof(Gender));
            }
        }

        [FieldConverter(typeof(EnumConverter<Size>))]
        [FieldOrder(30)]
        [DisplayName("體型")]
        public Size Size
        {
            get { return size; }
            set
            {
                if (size == value)
                    return;

                size = value;

                OnPropertyChanged(nameof(Size));
            }
        }

        [DisplayName("素體模型")]
        [FieldOrder(40)]
        public string ElementModel
        {
            get { return elementModel; }
            set
            {
                if (elementModel == value)
                    return;

                elementModel = value;

                OnPropertyChanged(nameof(ElementModel));
            }
        }

        [FieldOrder(50)]
        [DisplayName("頭髮")]
        public string Hair
        {
            get { return hair; }
            set
            {
                if (hair == value)
                    return;

                hair = value;

                OnPropertyChanged(nameof(Hair));
            }
        }

        [FieldOrder(60)]
        [DisplayName("頭部")]
        public string Head
        {
            get { return head; }
            set
            {
                if (head == value)
                    return;

                head = value;

                OnPropertyChanged(nameof(Head));
            }
        }

        [DisplayName("身體")]
        [FieldOrder(70)]
        public string Body
        {
            get { return body; }
            set
            {
                if (body == value)
                    return;

                body = value;

                OnPropertyChanged(nameof(Body));
            }
        }

        /// <summary>
        /// ColorChannel defines no equality of its own, so this check compares references. Changing
        /// Channel_1 on the current instance raises nothing here. Assigning a fresh copy with
        /// identical colours does raise a notification.
        /// </summary>
        [FieldOrder(80)]
        [DisplayName("衣服顏色")]
        [FieldConverter(typeof(JsonConverter<ColorChannel>))]
        public ColorChannel BodyColor
        {
            get { return bodyColor; }
            set
            {
                if (bodyColor == value)
                    return;

                bodyColor = value;

                OnPropertyChanged(nameof(BodyColor));
            }
        }

        /// <summary>
        /// The _L, _R, _F and _B suffixes match the display names for left, right, front and back.
        /// </summary>
        [FieldOrder(510)]
        [DisplayName("左手")]
        public string Hand_L
        {
            get { return hand_L; }
            set
            {
                if (hand_L == value)
                    return;

                hand_L = value;

                OnPropertyChanged(nameof(Hand_L));
            }
        }

        [FieldOrder(520)]
        [DisplayName("右手")]
        public string Hand_R
        {
            get { return hand_R; }
            set
            {
                if (hand_R == value)
                    return;

                hand_R = value;

                OnPropertyChanged(nameof(Hand_R));
            }
        }

        [DisplayName("腰部前面")]
        [FieldOrder(530)]
        public string Pelvis_F
        {
            get { return pelvis_F; }
            set
            {
                if (pelvis_F == value)
                    return;

                pelvis_F = value;

                OnPropertyChanged(nameof(Pelvis_F));
            }
        }

        [DisplayName("腰部左邊")]
        [FieldOrder(540)]
        public string Pelvis_L
        {
            get { return pelvis_L; }
            set
            {
                if (pelvis_L == value)
                    return;

                pelvis_L = value;

                OnPropertyChanged(nameof(Pelvis_L));
            }
        }

        [DisplayName("腰部右邊")]
        [FieldOrder(550)]
        public string Pelvis_R
        {
            get { return pelvis_R; }
            set
            {
                if (pelvis_R == value)
                    return;

                pelvis_R = value;

                OnPropertyChanged(nameof(Pelvis_R));
            }
        }

        [DisplayName("背後")]
        [FieldOrder(560)]
        public string Spine1_B
        {
            get { return spine1_B; }
            set
            {
                if (spine1_B == value)
                    return;

                spine1_B = value;

                OnPropertyChanged(nameof(Spine1_B));
            }
        }
    }
}
