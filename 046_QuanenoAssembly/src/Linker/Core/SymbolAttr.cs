/*
 * Attribute flags combinable by bitwise OR: Banksel has value 2, Local value 4, None 0.
 */
using System;

namespace Quaneno.Assembly.Linker.Core
{
    [Flags]
    internal enum SymbolAttr
    {
        None = 0,
        Banksel = (1 << 1),
        Local = (1 << 2)
    }
}
