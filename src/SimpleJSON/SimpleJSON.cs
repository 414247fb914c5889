/*
 * Declares JSON text modes and node kinds; JSONNodeType starts at 1, and None is 7, not 0.
 */
using System;

namespace SimpleJSON
{
    public enum JSONTextMode
    {
        Compact,
        Indent
    }

    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }
}
