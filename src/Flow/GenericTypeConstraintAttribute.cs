/*
 * Tells the flow editor which types a generic node may be made with: a TypeConstraint group, or a
 * list of types (with or without their subclasses).
 */
using System;

namespace Fenratro.Flow
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class GenericTypeConstraintAttribute : Attribute
    {
        public TypeConstraint Constraint { get; private set; }

        public bool IncludeSubclass { get; private set; }

        public Type[] Types { get; private set; }

        public GenericTypeConstraintAttribute(TypeConstraint constraint)
        {
            Constraint = constraint;
            Types = new Type[0];
        }

        public GenericTypeConstraintAttribute(bool includeSubclass, params Type[] types)
        {
            Constraint = TypeConstraint.None;
            IncludeSubclass = includeSubclass;
            Types = types;
        }
    }
}
