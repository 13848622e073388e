/*
 * Declares the OTPWriterC status event delegate and an enum of FPGA configuration types. Supports
 * attributes on the enum tie each type to chip families given as raw numbers.
 */
using System.ComponentModel;
using System.Collections.Concurrent;
using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Handlers receive the OTPWriterC instance.
    /// </summary>
    public delegate void OTPWriterCStatusEventHandler(OTPWriterC otpwriter1);

    /// <summary>
    /// Represents the FPGA configuration type of the OTP writer.
    /// </summary>
    public enum OtpWriterCfpgaType
    {
        [Description("Unknown")]
        Unknown = 0,

        /// <summary>
        /// Each Supports attribute names one chip family served by this type. Repeating an
        /// attribute on one member requires AllowMultiple on its declaration.
        /// </summary>
        [Description("NY8 / NY9U")]
        [Supports(Family = (ChipFamily)128)]
        [Supports(Family = (ChipFamily)144)]
        [Supports(Family = (ChipFamily)146)]
        Mcu = 1,

        /// <summary>
        /// No family number listed here also appears under Mcu, so each listed family maps to
        /// exactly one FPGA type.
        /// </summary>
        [Description("Speech / NX1 / TELTENIX / NY9T / N25Q")]
        [Supports(Family = (ChipFamily)160)]
        [Supports(Family = (ChipFamily)16)]
        [Supports(Family = (ChipFamily)32)]
        [Supports(Family = (ChipFamily)48)]
        [Supports(Family = (ChipFamily)49)]
        [Supports(Family = (ChipFamily)50)]
        [Supports(Family = (ChipFamily)51)]
        [Supports(Family = (ChipFamily)52)]
        [Supports(Family = (ChipFamily)64)]
        [Supports(Family = (ChipFamily)80)]
        [Supports(Family = (ChipFamily)81)]
        [Supports(Family = (ChipFamily)96)]
        [Supports(Family = (ChipFamily)112)]
        [Supports(Family = (ChipFamily)131)]
        [Supports(Family = (ChipFamily)224)]
        [Supports(Family = (ChipFamily)145)]
        Speech = 2,
    }
}
