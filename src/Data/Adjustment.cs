/*
 * Holds one adjustment record: a name, remark and description, a recommended and an opposed
 * Element, a party size range, two lists of member ids and a cinematic id. Each private field
 * carries the same FieldOrder number as the public property that wraps it, so the field order and
 * the property order line up. Every setter compares against the stored value and returns early
 * when they are equal, so OnPropertyChanged from Item fires only on an actual change. The two list
 * fields are read and written through StringListConverter.
 */
using Fenratro.Data.Converter;
using FileHelpers;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    public class Adjustment : Item
    {
        [FieldOrder(10)]
        private string name;
        [FieldOrder(20)]
        private string remark;
        [FieldOrder(30)]
        private string description;
        [FieldOrder(40)]
        private Element recommendationElement;
        [FieldOrder(50)]
        private Element restrainElement;
        /// <summary>
        /// The starting values are 1 and 4. The setters store any integer as given, including a
        /// minimum above the maximum.
        /// </summary>
        [FieldOrder(55)]
        private int minPartyCount = 1;
        [FieldOrder(60)]
        private int maxPartyCount = 4;
        /// <summary>
        /// Both member lists start empty rather than null, so code reading a fresh Adjustment can
        /// iterate them without a null check.
        /// </summary>
        [FieldConverter(typeof(StringListConverter)), FieldOrder(70)]
        private List<string> mustMember = new List<string>();
        [FieldOrder(80), FieldConverter(typeof(StringListConverter))]
        private List<string> prohibitMember = new List<string>();
        [FieldOrder(90)]
        private string cinematicId;

        [FieldOrder(10)]
        [DisplayName("名稱")]
        public string Name
        {
            get { return name; }
            set
            {
                if (name == value)
                    return;

                name = value;

                OnPropertyChanged(nameof(Name));
            }
        }

        [DisplayName("備註")]
        [FieldOrder(20)]
        public string Remark
        {
            get { return remark; }
            set
            {
                if (remark == value)
                    return;

                remark = value;

                OnPropertyChanged(nameof(Remark));
            }
        }

        [FieldOrder(30)]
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

        [FieldOrder(40)]
        [DisplayName("建議功體")]
        public Element RecommendationElement
        {
            get { return recommendationElement; }
            set
            {
                if (recommendationElement == value)
                    return;

                recommendationElement = value;

                OnPropertyChanged(nameof(RecommendationElement));
            }
        }

        /// <summary>
        /// The value is stored in restrainElement, but the change notification carries the property
        /// name OpposeElement, and that name is what listeners receive.
        /// </summary>
        [FieldOrder(50)]
        [DisplayName("不建議功體")]
        public Element OpposeElement
        {
            get { return restrainElement; }
            set
            {
                if (restrainElement == value)
                    return;

                restrainElement = value;

                OnPropertyChanged(nameof(OpposeElement));
            }
        }

        [FieldOrder(55)]
        [DisplayName("最少出戰人數")]
        public int MinPartyCount
        {
            get { return minPartyCount; }
            set
            {
                if (minPartyCount == value)
                    return;

                minPartyCount = value;

                OnPropertyChanged(nameof(MinPartyCount));
            }
        }

        [DisplayName("最多出戰人數")]
        [FieldOrder(60)]
        public int MaxPartyCount
        {
            get { return maxPartyCount; }
            set
            {
                if (maxPartyCount == value)
                    return;

                maxPartyCount = value;

                OnPropertyChanged(nameof(MaxPartyCount));
            }
        }

        /// <summary>
        /// The equality check on a List compares references. Assigning a different list holding the
        /// same ids still raises a notification. Adding to or removing from the current list never
        /// passes through this setter, so it raises none.
        /// </summary>
        [DisplayName("必定出戰隊友")]
        [FieldConverter(typeof(StringListConverter))]
        [FieldOrder(70)]
        public List<string> MustMember
        {
            get { return mustMember; }
            set
            {
                if (mustMember == value)
                    return;

                mustMember = value;

                OnPropertyChanged(nameof(MustMember));
            }
        }

        [DisplayName("無法出戰隊友")]
        [FieldOrder(80)]
        [FieldConverter(typeof(StringListConverter))]
        public List<string> ProhibitMember
        {
            get { return prohibitMember; }
            set
            {
                if (prohibitMember == value)
                    return;

                prohibitMember = value;

                OnPropertyChanged(nameof(ProhibitMember));
            }
        }

        /// <summary>
        /// This property only stores the cinematic id and raises the notification; the class does
        /// not look the id up.
        /// </summary>
        [FieldOrder(90)]
        [DisplayName("接續演出編號")]
        public string CinematicId
        {
            get { return cinematicId; }
            set
            {
                if (cinematicId == value)
                    return;

                cinematicId = value;

                OnPropertyChanged(nameof(CinematicId));
            }
        }
    }
}
