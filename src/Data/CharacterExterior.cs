/*
 * Holds one character's appearance record for tab-delimited tables read through FileHelpers, and
 * exposes each column as a property that raises a change notification. FileHelpers maps the
 * private fields, so their FieldOrder values fix the column order, and the public properties
 * repeat the same FieldOrder and add a DisplayName, so the two sets of numbers must stay in step.
 * Enum and list columns pass through the converters named in FieldConverter. Each setter returns
 * early when the new value equals the stored one, so listeners only hear about real changes.
 */
using System.Collections.Generic;
using FileHelpers;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    /// <summary>
    /// Each record is one line whose columns are split on tab characters.
    /// </summary>
    [DelimitedRecord("\t")]
    public class CharacterExterior : Item
    {
        /// <summary>
        /// 備註
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("備註")]
        public string Remark
        {
            get { return remark; }
            set
            {
                // string.Equals treats null and empty as different, so changing a null remark to
                // an empty string still raises a notification.
                if (string.Equals(remark, value))
                {
                    return;
                }
                remark = value;
                OnPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 姓
        /// </summary>
        [FieldOrder(20)]
        [DisplayName("姓")]
        public string SurName
        {
            get { return surName; }
            set
            {
                if (string.Equals(surName, value))
                {
                    return;
                }
                surName = value;
                OnPropertyChanged("SurName");
            }
        }

        /// <summary>
        /// 名
        /// </summary>
        [FieldOrder(30)]
        [DisplayName("名")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 稱號
        /// </summary>
        [FieldOrder(40)]
        [DisplayName("稱號")]
        public string Nickname
        {
            get { return nickname; }
            set
            {
                if (string.Equals(nickname, value))
                {
                    return;
                }
                nickname = value;
                OnPropertyChanged("Nickname");
            }
        }

        /// <summary>
        /// 人物立繪
        /// </summary>
        [FieldOrder(50)]
        [DisplayName("人物立繪")]
        public string Protrait
        {
            get { return portrait; }
            set
            {
                if (string.Equals(portrait, value))
                {
                    return;
                }
                portrait = value;
                // The notification name must match the property's own spelling, not the backing
                // field's, for listeners bound to the property to react.
                OnPropertyChanged("Protrait");
            }
        }

        /// <summary>
        /// 人物描述
        /// </summary>
        [FieldOrder(60)]
        [DisplayName("人物描述")]
        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value))
                {
                    return;
                }
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// 性別
        /// </summary>
        [FieldOrder(70)]
        [DisplayName("性別")]
        [FieldConverter(typeof(EnumConverter<Gender>))]
        public Gender Gender
        {
            get { return gender; }
            set
            {
                // Enum values compare by value, so assigning the gender already stored stays
                // silent.
                if (gender == value)
                {
                    return;
                }
                gender = value;
                OnPropertyChanged("Gender");
            }
        }

        /// <summary>
        /// 體型
        /// </summary>
        [FieldOrder(80)]
        [DisplayName("體型")]
        [FieldConverter(typeof(EnumConverter<Size>))]
        public Size Size
        {
            get { return size; }
            set
            {
                if (size == value)
                {
                    return;
                }
                size = value;
                OnPropertyChanged("Size");
            }
        }

        /// <summary>
        /// 模型
        /// </summary>
        [FieldOrder(90)]
        [DisplayName("模型")]
        public string Model
        {
            get { return model; }
            set
            {
                if (string.Equals(model, value))
                {
                    return;
                }
                model = value;
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// 動作的動畫控制器
        /// </summary>
        [FieldOrder(100)]
        [DisplayName("動作對應ID")]
        public string AnimMapId
        {
            get { return anim; }
            set
            {
                if (string.Equals(anim, value))
                {
                    return;
                }
                anim = value;
                OnPropertyChanged("AnimMapId");
            }
        }

        /// <summary>
        /// 身高
        /// </summary>
        [FieldOrder(105)]
        [DisplayName("身高(M)")]
        public float Height
        {
            get { return height; }
            set
            {
                // Exact float comparison: any difference, however small, counts as a change and
                // notifies.
                if (height == value)
                {
                    return;
                }
                height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// 人物喜好
        /// </summary>
        [FieldOrder(110)]
        [DisplayName("人物喜好")]
        [FieldConverter(typeof(EnumListConverter<PropsCategory>))]
        public List<PropsCategory> PreferenceType
        {
            get { return preferenceType; }
            set
            {
                // Compares list references, not contents: assigning a new list with the same items
                // still notifies, while adding to or removing from the current list in place
                // raises nothing.
                if (preferenceType == value)
                {
                    return;
                }
                preferenceType = value;
                OnPropertyChanged("PreferenceType");
            }
        }

        /// <summary>
        /// 是否顯示立繪(對話)
        /// </summary>
        [FieldOrder(120)]
        [DisplayName("是否顯示立繪(對話)")]
        public bool IsShowProtrait
        {
            get { return isShowProtrait; }
            set
            {
                if (isShowProtrait == value)
                {
                    return;
                }
                isShowProtrait = value;
                OnPropertyChanged("IsShowProtrait");
            }
        }

        /// <summary>
        /// The FieldOrder numbers on these fields set the column sequence; for example, Height at
        /// 105 sits between AnimMapId at 100 and PreferenceType at 110, making it the eleventh of
        /// the thirteen fields declared here.
        /// </summary>
        [FieldOrder(10)]
        private string remark;

        [FieldOrder(20)]
        private string surName;

        [FieldOrder(30)]
        private string name;

        [FieldOrder(40)]
        private string nickname;

        [FieldOrder(50)]
        private string portrait;

        [FieldOrder(60)]
        private string description;

        /// <summary>
        /// Declared out of numeric order on purpose of layout only; FieldOrder, not declaration
        /// order, decides that this column comes after Height and before IsShowProtrait.
        /// </summary>
        [FieldOrder(110), FieldConverter(typeof(EnumListConverter<PropsCategory>))]
        private List<PropsCategory> preferenceType;

        /// <summary>
        /// Initial values when nothing overwrites them: Male gender, size S, empty model and
        /// animation ids, 1.5 m height and the portrait shown in dialogue.
        /// </summary>
        [FieldOrder(70), FieldConverter(typeof(EnumConverter<Gender>))]
        private Gender gender = Gender.Male;

        [FieldOrder(80), FieldConverter(typeof(EnumConverter<Size>))]
        private Size size = Size.S;

        [FieldOrder(90)]
        private string model = string.Empty;

        [FieldOrder(100)]
        private string anim = string.Empty;

        // default to 150cm
        [FieldOrder(105)]
        private float height = 1.5f;

        [FieldOrder(120)]
        private bool isShowProtrait = true;

        /// <summary>
        /// Leaves every field at its initializer; the six text fields before Gender and the
        /// preference list start as null.
        /// </summary>
        public CharacterExterior() { }

        /// <summary>
        /// Starts a record from its id and copies the id into Remark through the setter, so a
        /// Remark change notification is raised.
        /// </summary>
        public CharacterExterior(string id)
        {
            Id = id;
            Remark = id;
        }
    }
}
