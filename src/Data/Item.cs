/*
 * Base of every data table row. Rows are read from tab-separated text by FileHelpers, the first
 * column being the Id; subclasses add their columns with FieldOrder. Setters of the subclasses
 * raise PropertyChanged through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FileHelpers;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    [Serializable]
    [DelimitedRecord("\t")]
    public abstract class Item : IItem, INotifyPropertyChanged
    {
        [field: NonSerialized]
        [field: FieldHidden]
        public event PropertyChangedEventHandler PropertyChanged;

        [FieldOrder(1)]
        [DisplayName("編號")]
        public string Id { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 淺層複製, 子類別複製其餘需要深層複製的欄位
        /// </summary>
        public virtual T Clone<T>() where T : Item
        {
            Item item = (Item)MemberwiseClone();
            item.PropertyChanged = null;
            return item as T;
        }

    }
}
