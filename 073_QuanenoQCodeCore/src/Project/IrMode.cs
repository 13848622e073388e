using System;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the IrMode enumeration.
	/// </summary>
    [Flags]
    public enum IrMode {
        /// <summary>
        /// Flags: TX and RX are separate bits, so both combine to 3.
        /// </summary>
        None = 0x00000000,
        TX = 0x00000001,
        RX = 0x00000002,
    }
}
