/*
 * Defines the attribute types that flow nodes and their fields carry so the editor can label, lay
 * out, group and order them; none of them holds logic beyond storing constructor arguments. Field
 * and property attributes (InputField, Argument, Segment, Comment, Filter) describe single inputs,
 * while class attributes (Description, EditableType, MenuOrder) describe whole node types, as the
 * action and condition classes in this document show.
 */
using System;
using UnityEngine;

namespace Fenratro.Flow
{
    /// <summary>
    /// Marks a node field or property as an editable input; every constructor argument is optional,
    /// so a bare [InputField] leaves Name and MappingType null and Horizontal false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class InputFieldAttribute : Attribute
    {
        public string Name { get; set; }

        public bool Horizontal { get; set; }

        public Type MappingType { get; private set; }

        public InputFieldAttribute(string name = null, bool horizontal = false, Type mappingType = null)
        {
            Name = name;
            Horizontal = horizontal;
            MappingType = mappingType;
        }
    }

    /// <summary>
    /// Labels a node field that takes another node as an argument, as SwitchAction does for its
    /// index node and action list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class ArgumentAttribute : Attribute
    {
        public string Name { get; private set; }

        public string Description { get; private set; }

        public string DefaultVariable { get; set; }

        public bool Optional { get; set; }

        /// <summary>
        /// Only this constructor sets Description to an empty string; the single-name overload
        /// leaves it null, so readers of Description should handle both.
        /// </summary>
        public ArgumentAttribute()
        {
            Description = string.Empty;
        }

        public ArgumentAttribute(string name)
        {
            Name = name;
        }

        public ArgumentAttribute(string name, string desc)
        {
            Name = name;
            Description = desc;
        }

        public ArgumentAttribute(string name, string desc, bool optional)
        {
            Name = name;
            Description = desc;
            Optional = optional;
        }
    }

    // add node description
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class DescriptionAttribute : Attribute
    {
        public string Value { get; set; }

        public DescriptionAttribute(string desc)
        {
            Value = desc;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Event,
        AllowMultiple = false)]
    public sealed class FilterAttribute : Attribute
    {
        public FilterAttribute()
        {
        }
    }

    /// <summary>
    /// Both this and CommentAttribute derive from Unity's HeaderAttribute and read its header field
    /// through Text, so the text is stored in one place.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class SegmentAttribute : HeaderAttribute
    {
        public string Text { get { return header; } }

        public SegmentAttribute(string text) : base(text) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Event,
        AllowMultiple = false)]
    public class CommentAttribute : HeaderAttribute
    {
        public string Text { get { return header; } }

        public CommentAttribute(string text) : base(text) { }
    }

    /// <summary>
    /// AllowMultiple is true, so one class may declare several editable types, each with its own
    /// Inherit flag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class EditableTypeAttribute : Attribute
    {
        public Type EditableType { get; private set; }

        public bool Inherit { get; private set; }

        public EditableTypeAttribute(Type type, bool inherit = false)
        {
            EditableType = type;
            Inherit = inherit;
        }
    }

    /// <summary>
    /// Holds a sort index; the node classes in this document use values from 1110 to 1150 for
    /// conditions and from 2020 to 2192 for actions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class MenuOrderAttribute : Attribute
    {
        public int Index { get; set; }

        public MenuOrderAttribute(int index)
        {
            Index = index;
        }
    }
}
