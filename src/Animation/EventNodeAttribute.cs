/*
 * Attribute that gives a node class its display name.
 */
using System;

namespace Fenratro.Animation
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class EventNodeAttribute : Attribute
    {
        /// <summary>
        /// Without an argument, Name is this attribute type's own name, not the name of the class
        /// it decorates.
        /// </summary>
        public EventNodeAttribute()
        {
            Name = GetType().Name;
        }

        public EventNodeAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
