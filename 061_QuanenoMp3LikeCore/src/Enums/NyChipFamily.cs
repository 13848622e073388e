/*
 * Chip families with explicit hex codes. Display text comes from Description and can differ from
 * the member name, as with IxbeZo shown as NY5+. No member is zero, so an unset field matches no
 * member rather than Unknown (255).
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum NyChipFamily
    {
        [Description("NY2")]
        Ny2A = 0x20,
        [Description("NY3(B)")]
        Ny3B = 0x31,
        [Description("NY4")]
        Ny4A = 0x40,
        [Description("NY5")]
        Ny5A = 0x50,
        [Description("NY5+")]        
        IxbeZo = 0x51,
        [Description("NY6")]
        Ny6A = 0x60,
        [Description("VALRATRA")]
        Ny7A = 0x70,
        /// <summary>
        /// New QCoding Tool and IC.
        /// </summary>
        [Description("NX1")]
        Nx1A = 0xA0,
        [Description("NX1EF")]
        Nx1EF = 0xA1,
        [Description("Unknown")]
        Unknown = 255,
    }
}
