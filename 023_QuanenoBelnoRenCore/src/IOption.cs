/*
 * Exposes option entries as int, byte, byte tuples and maps a byte to an Object value.
 */
using System;

namespace Quaneno.BelnoRen.Core
{
    internal interface IOption
    {
        #region Properties

        Tuple<int, byte, byte>[] Options { get; }

        #endregion Properties

        #region Methods

        Object GetValue(byte value);

        #endregion Methods
    }
}
