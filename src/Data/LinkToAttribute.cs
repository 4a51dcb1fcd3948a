/*
 * Marks a string field with the name of the field that DataManager.CreateRelationship fills from
 * the referenced items. FieldLinker and PropertyLinker write a given value into a field or
 * property by reflection.
 */
using System;

namespace Fenratro.Data
{
    /// <summary>
    /// AllowMultiple is false, which matches CreateRelationship, since it reads only the first
    /// LinkTo found.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
        Inherited = true,
        AllowMultiple = false)]
    sealed class LinkToAttribute : Attribute
    {
        /// <summary>
        /// 被關聯的欄位
        /// </summary>
        public string FieldName
        {
            get; private set;
        }

        /// <summary>
        /// 設定 ReferenceAttribute 物件
        /// </summary>
        /// <param name="fieldName"></param>
        public LinkToAttribute(string fieldName)
        {
            this.FieldName = fieldName;
        }
    }

    public class FieldLinker : ILinker
    {
        private System.Reflection.FieldInfo fieldInfo;

        public FieldLinker(System.Reflection.FieldInfo fieldInfo)
        {
            this.fieldInfo = fieldInfo;
        }

        public void Link(object obj, object value)
        {
            fieldInfo.SetValue(obj, value);
        }
    }

    public class PropertyLinker : ILinker
    {
        private System.Reflection.PropertyInfo propInfo;

        public PropertyLinker(System.Reflection.PropertyInfo propInfo)
        {
            this.propInfo = propInfo;
        }

        public void Link(object obj, object value)
        {
            // The null argument means no index, so this targets a plain, non-indexed property.
            propInfo.SetValue(obj, value, null);
        }
    }

}
