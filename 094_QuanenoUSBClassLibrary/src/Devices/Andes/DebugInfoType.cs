using System;
using Quaneno.USBClassLibrary.Devices.Andes;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    /// <summary>
    /// Andes debug information type args.
    /// </summary>
    public enum DebugInfoType
    {
        /// <summary>
        /// (Value) Current location of core
        /// </summary>
        Location,

        /// <summary>
        /// (Value) Code breakpoint list
        /// </summary>
        BreakPoint,

        /// <summary>
        /// (Value) Memory value of specific address
        /// </summary>
        Memory,

        /// <summary>
        /// (Value) Value of core registers
        /// </summary>
        SocRegister,

        /// <summary>
        /// (Value) Disassembly instructions of core
        /// </summary>
        Disassembly,

        /// <summary>
        /// (Variable) Variable object
        /// </summary>
        Watch,

        /// <summary>
        /// (Variable) Variable object child node
        /// </summary>
        WatchChildNode,

        /// <summary>
        /// (Variable) [no use]Variable object update information
        /// </summary>
        WatchUpdate,

        /// <summary>
        /// (Variable) Expression string
        /// </summary>
        PathExpression,

        /// <summary>
        /// (Variable) Variable object with its type in string
        /// </summary>
        Variable,

        /// <summary>
        /// (Variable) Watchpoint information
        /// </summary>
        WatchPoint,

        /// <summary>
        /// (Variable) Value of variable
        /// </summary>
        Value,

        /// <summary>
        /// (Watchpoint) Breakpoint list
        /// </summary>
        BreakpointList,
    }
}
