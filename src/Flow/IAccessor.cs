/*
 * Untyped read/write value holder that also reports its runtime Type.
 */
using System;

namespace Fenratro.Flow
{
    public interface IAccessor
    {
        object Value { get; set; }

        Type Type { get; }

    }
}
