/*
 * Keeps character appearance data at runtime. CharacterExteriorManager is a dictionary keyed by ID
 * that builds a CharacterExteriorData on first access from the CharacterExterior table in
 * Game.Data, then caches it. Later reads return the same mutable instance, so edits persist for
 * the rest of the session. CharacterExteriorData copies each table field through setters that
 * raise PropertyChanged only on real changes, and Revert restores it from a row. StringTable is a
 * separate text row whose text is post-processed only while the game is playing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FileHelpers;

using Fenratro.Data.Converter;
using Fenratro.Resource;
using Fenratro.Utility;

using MessagePack;

using Newtonsoft.Json;

using UnityEngine;

namespace Fenratro.Data
{
    /// <summary>
    /// Serialized with a custom MessagePack formatter over the inherited dictionary.
    /// </summary>
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, CharacterExteriorData, CharacterExteriorManager>))]
    public class CharacterExteriorManager : InheritableDictionary<string, CharacterExteriorData>
    {
        /// <summary>
        /// Excluded from serialization. It always reads the global data provider and is not stored.
        /// </summary>
        [IgnoreMember]
        public IDataProvider Data => Game.Data;

        /// <summary>
        /// On a missing key the getter looks up the table row, throws if it is absent, builds the
        /// data and caches it under the ID. Only the first access touches the table.
        /// </summary>
        public override CharacterExteriorData this[string id]
        {
            get
            {
                if (!ContainsKey(id))
                {
                    CharacterExterior exterior = Data.Get<CharacterExterior>(id);
                    if (exterior == null)
                    {
                        throw new Exception($"請檢查{nameof(CharacterExterior)}.txt 是否有該ID : {id}");
                    }

                    // Any failure while building the data or adding it is rethrown with the ID and
                    // the inner exception text attached.
                    try
                    {
                        var data = new CharacterExteriorData(exterior);
                        Add(id, data);
                    }
                    catch (Exception e)
                    {
                        throw new Exception($"找不到或讀取錯誤，{nameof(CharacterExterior)} ID = {id} , 其他資訊: {e}");
                    }
                }

                return base[id];
            }
            // A present non-null entry is removed first and then replaced. Assigning null removes
            // that entry and adds nothing.
            set
            {
                if (ContainsKey(id) && base[id] != null)
                {
                    Remove(id);
                }

                if (value != null)
                {
                    Add(id, value);
                }
            }
        }
    }



    /// <summary>
    /// 字串表
    /// </summary>
    public class StringTable: Item, IAfterItemParse
    {
        /// <summary>
        /// Backing field for Remark. Setting the same value again raises no notification.
        /// </summary>
        [FieldOrder(10)]
        private string remark;
        /// <summary>
        /// 備註
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("備註")]
        public string Remark
        {
            get => remark;
            set
            {
                if (string.Equals(remark, value))
                    return;
                remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }
        [FieldOrder(20)]
        private string text;
        /// <summary>
        /// 文字
        /// </summary>
        [FieldOrder(20)]
        [DisplayName("文字")]
        public string Text
        {
            get => text;
            set
            {
                if (string.Equals(text, value))
                    return;
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Outside play mode, such as in the editor, the raw text is kept. During play it is passed
        /// once through StringTool.Replace after parsing.
        /// </summary>
        public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
            if (!Application.isPlaying)
                return;
            Text = StringTool.Replace(Text, false);
        }
    }

    /// <summary>
    /// A mutable, notifying copy of one CharacterExterior row. Fields can change during play, for
    /// example the weapon state flags, and Revert can restore them from the row.
    /// </summary>
    public class CharacterExteriorData: ICharacterExteriorData, INotifyPropertyChanged, IRecoverable<CharacterExterior>
    {
        private string id;
        private string remark;
        private string surName;
        private string name;
        private string nickname;
        private string protrait;
        private string description;
        private Gender gender;
        private Size size;
        private string model;
        private string animMapId;
        private float height;
        /// <summary>
        /// Revert assigns the row's list reference directly, so this instance and the table row
        /// share one list object.
        /// </summary>
        private List<PropsCategory> preferenceType;
        private bool isShowProtrait;
        private bool isWeaponActive;
        private bool isWeaponHandheld;

        public string Id
        {
            get => id;
            set
            {
                if (string.Equals(id, value))
                    return;
                id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Remark
        {
            get => remark;
            set {
                if (string.Equals(remark, value))
                    return;
                remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        public string SurName
        {
            get => surName;
            set {
                if (string.Equals(surName, value))
                    return;
                surName = value;
                OnPropertyChanged(nameof(SurName));
            }
        }

        public string Name
        {
            get => name;
            set {
                if (string.Equals(name, value))
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Nickname
        {
            get => nickname;
            set {
                if (string.Equals(nickname, value))
                    return;
                nickname = value;
                OnPropertyChanged(nameof(Nickname));
            }
        }

        public string Protrait
        {
            get => protrait;
            set {
                if (string.Equals(protrait, value))
                    return;
                protrait = value;
                OnPropertyChanged(nameof(Protrait));
            }
        }

        public string Description
        {
            get => description;
            set {
                if (string.Equals(description, value))
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public Gender Gender
        {
            get => gender;
            set {
                if (gender == value)
                    return;
                gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }
        public Size Size
        {
            get => size;
            set {
                if (size == value)
                    return;
                size = value;
                OnPropertyChanged(nameof(Size));
            }
        }
        public string Model
        {
            get => model;
            set {
                if (string.Equals(model, value))
                    return;
                model = value;
                OnPropertyChanged(nameof(Model));
            }
        }
        public string AnimMapId
        {
            get => animMapId;
            set {
                if (string.Equals(animMapId, value))
                    return;
                animMapId = value;
                OnPropertyChanged(nameof(AnimMapId));
            }
        }
        public float Height
        {
            get => height;
            set {
                if (height == value)
                    return;
                height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        /// <summary>
        /// 武器類別
        /// </summary>
        public List<PropsCategory> PreferenceType
        {
            get => preferenceType;
            set {
                // Compares references only, so adding to or removing from the current list raises
                // no notification.
                if (preferenceType == value)
                    return;
                preferenceType = value;
                OnPropertyChanged(nameof(PreferenceType));
            }
        }
        /// <summary>
        /// 是否要顯示頭像 / 立繪，沒有的圖片編號照顯示，明確指定的關掉
        /// UI 可指定為 本人 時，設定為 false 即可
        /// </summary>
        public bool IsShowProtrait
        {
            get => isShowProtrait;
            set {
                if (isShowProtrait == value)
                    return;
                isShowProtrait = value;
                OnPropertyChanged(nameof(IsShowProtrait));
            }
        }

        /// <summary>
        /// 戰鬥中是否在拔刀/拿武器的狀態
        /// </summary>
        public bool IsWeaponActive
        {
            get => isWeaponActive;
            set {
                if (isWeaponActive == value)
                    return;
                isWeaponActive = value;
                OnPropertyChanged(nameof(IsWeaponActive));
            }
        }

        /// <summary>
        /// 戰鬥中是否在拿著武器的狀態
        /// </summary>
        public bool IsWeaponHandheld
        {
            get => isWeaponHandheld;
            set {
                if (isWeaponHandheld == value)
                    return;
                isWeaponHandheld = value;
                OnPropertyChanged(nameof(IsWeaponHandheld));
            }
        }

        /// <summary>
        /// Leaves every field at its default. Callers must fill it or call Revert themselves.
        /// </summary>
        public CharacterExteriorData()
        {
        }

        /// <summary>
        /// Fills the instance from the row through Revert. A null row throws inside Revert.
        /// </summary>
        public CharacterExteriorData(CharacterExterior item)
        {
            Revert(item);
        }

        /// <summary>
        /// 如果沒有姓則只會顯示名字
        /// 
        /// 姓 + 名
        /// </summary>
        /// <returns></returns>
        public string FullName()
        {
            // String concatenation treats a null SurName as empty, so a character without a
            // surname shows only the name. For example, "Li" + "Bai" gives "LiBai".
            return SurName + Name;
        }

        /// <summary>
        /// Assigns through the property setters, so reverting raises PropertyChanged only for
        /// fields that actually differ from the row.
        /// </summary>
        public void Revert(CharacterExterior item)
        {
            Id = item.Id;
            Remark = item.Remark;
            SurName = item.SurName;
            Name = item.Name;
            Nickname = item.Nickname;

            // A portrait value of "0" means use the character's own ID. For example, Id "A01" with
            // Protrait "0" gives Protrait "A01".
            Protrait = item.Protrait != "0" ? item.Protrait : item.Id;
            Description = item.Description;

            Gender = item.Gender;
            Size = item.Size;
            Model = item.Model;
            AnimMapId = item.AnimMapId;
            Height = item.Height;
            PreferenceType = item.PreferenceType;
            IsShowProtrait = item.IsShowProtrait;
            // Weapon state flags are not read from the table. Reverting always puts the character
            // back to no weapon drawn or held.
            IsWeaponActive = false;
            IsWeaponHandheld = false;
        }



        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Virtual, so subclasses can hook every change. It does nothing when there are no
        /// subscribers.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
