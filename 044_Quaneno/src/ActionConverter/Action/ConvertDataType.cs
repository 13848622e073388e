/*
 * Lists the kinds of data a conversion deals with: duty on and off, action marks, turning points,
 * end port state, end code, version and extension.
 */
#region Using Directives

using System;

#endregion

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// ConvertDataType
    /// </summary>
    public enum ConvertDataType
    {
        DutyOn,
        DutyOff,
        ActionMark,
        TurningPoint,
        EndPortState,
        EndCode,
        Version,
        Extension
    }
}
