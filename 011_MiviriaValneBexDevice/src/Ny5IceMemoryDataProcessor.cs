/*
 * Describes the register layout and per-body memory sizes of a family of chip bodies for an
 * in-circuit emulator, and turns raw emulator dumps into register values, RAM contents and a ROM
 * image. Register and RAM cells are read as 4-bit values. The constructor gathers static
 * IceRegister tables, some of them holding sub-register lists, into the shared Ny5RegisterGroup
 * list, and picks the port table from the body name. Register lookup, parent search and value
 * parsing all walk that list, so the constructor must run before them, and a later instance
 * replaces the set every earlier one sees. RAM writes go over the emulator bus at a fixed offset,
 * and ROM reads are decoded from 34-byte records by ConvertToBinData.
 */
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Every override here resolves registers through the static Ny5RegisterGroup rather than
    /// through per-instance state.
    /// </summary>
    internal class Ny5IceMemoryDataProcessor : IceMemoryDataProcessor
    {
        /// <summary>
        /// Number of RAM cells that ParseRamData copies out of a dump.
        /// </summary>
        private const int RamSize = 0x100;
        /// <summary>
        /// RAM cells sit 0x100 above the register cells, both on the bus in SetRamData and in the
        /// dump array read by ParseRamData, so a dump needs at least 0x100 + 0x100 = 512 entries
        /// before its RAM can be parsed.
        /// </summary>
        private const int RamDataStartAddress = 0x100;
        /// <summary>
        /// Minimum dump length that ParseRegisterData accepts, and the number of cells it returns;
        /// the highest register cell in the tables below, CH3_CHDT at 0xBA spanning 5, ends at
        /// 0xBE, inside this range.
        /// </summary>
        private const int RegisterSize = 0xC0; //192
        /// <summary>
        /// Column count reported for both RAM and ROM by GetMemoryInformation.
        /// </summary>
        private const int MemoryPadColumnNumber = 8;

        /// <summary>
        /// Shared by every instance: the constructor clears and refills it, so it reflects only the
        /// most recently constructed body. Its order is main registers, state, channels, then
        /// ports, and GetRegisterGroup indexes it by the numeric value of IceRegisterType.
        /// </summary>
        internal static List<IceRegister[]> Ny5RegisterGroup = new List<IceRegister[]>();

        #region RegisterMap

        /// <summary>
        /// Channel 0 fields. The four channel blocks are laid out identically at 0x80, 0x90, 0xA0
        /// and 0xB0, so each field sits at the same offset inside its block, for example CHDT at
        /// block + 0x0A. In every entry in this file the fourth argument equals the bit count of
        /// the bit location (1 for a OneBit location, 2 for TwoBit01, 3 for ThreeBit012, 4 for
        /// FullNibble), and it is 0 for SpecialLocation.
        /// </summary>
        internal static IceRegister[] Ch0SubRegister = new IceRegister[]
        {
            new IceRegister("CH0_CHMD",     0x80, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH0_CHTCS",    0x81, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH0_TMDT",     0x84, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH0_TM",       0x86, 2, 0x4, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH0_ENV",      0x88, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH0_CHDT",     0x8A, 5, 0x2, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.TwoBit01, null)
        };
        /// <summary>
        /// Same layout as channel 0, moved up by 0x10.
        /// </summary>
        internal static IceRegister[] Ch1SubRegister = new IceRegister[]
        {
            new IceRegister("CH1_CHMD",     0x90, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH1_CHTCS",    0x91, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH1_TMDT",     0x94, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH1_TM",       0x96, 2, 0x4, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH1_ENV",      0x98, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH1_CHDT",     0x9A, 5, 0x2, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.TwoBit01, null)
        };
        /// <summary>
        /// Same layout as channel 0, moved up by 0x20.
        /// </summary>
        internal static IceRegister[] Ch2SubRegister = new IceRegister[]
        {
            new IceRegister("CH2_CHMD",     0xA0, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH2_CHTCS",    0xA1, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH2_TMDT",     0xA4, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH2_TM",       0xA6, 2, 0x4, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH2_ENV",      0xA8, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH2_CHDT",     0xAA, 5, 0x2, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.TwoBit01, null)
        };
        /// <summary>
        /// Same layout as channel 0, moved up by 0x30.
        /// </summary>
        internal static IceRegister[] Ch3SubRegister = new IceRegister[]
        {
            new IceRegister("CH3_CHMD",     0xB0, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH3_CHTCS",    0xB1, 1, 0x3, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.ThreeBit012, null),
            new IceRegister("CH3_TMDT",     0xB4, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH3_TM",       0xB6, 2, 0x4, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH3_ENV",      0xB8, 2, 0x4, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CH3_CHDT",     0xBA, 5, 0x2, "--", "R", IceRegisterType.Channel, IceRegisterBitLocation.TwoBit01, null)
        };

        /// <summary>
        /// Each port has a pad cell in 0x10–0x15 and a latch cell eight addresses higher, in
        /// 0x18–0x1D; ports B to F follow this pattern, one address apart each.
        /// </summary>
        internal static IceRegister[] PortASubRegister = new IceRegister[]
        {
            new IceRegister("PA PAD",    0x10, 1, 0x4, "0x08", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PA Latch",  0x18, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };
        /// <summary>
        /// Port B cells: pad at 0x11, latch at 0x19.
        /// </summary>
        internal static IceRegister[] PortBSubRegister = new IceRegister[]
        {
            new IceRegister("PB PAD",    0x11, 1, 0x4, "0x09", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PB Latch",  0x19, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };
        /// <summary>
        /// Port C cells: pad at 0x12, latch at 0x1A.
        /// </summary>
        internal static IceRegister[] PortCSubRegister = new IceRegister[]
        {
            new IceRegister("PC PAD",    0x12, 1, 0x4, "0x0A", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PC Latch",  0x1A, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };
        /// <summary>
        /// Port D cells: pad at 0x13, latch at 0x1B.
        /// </summary>
        internal static IceRegister[] PortDSubRegister = new IceRegister[]
        {
            new IceRegister("PD PAD",    0x13, 1, 0x4, "0x0B", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PD Latch",  0x1B, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };
        /// <summary>
        /// Port E cells: pad at 0x14, latch at 0x1C.
        /// </summary>
        internal static IceRegister[] PortESubRegister = new IceRegister[]
        {
            new IceRegister("PE PAD",    0x14, 1, 0x4, "0x0C", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PE Latch",  0x1C, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };
        /// <summary>
        /// Port F cells: pad at 0x15, latch at 0x1D.
        /// </summary>
        internal static IceRegister[] PortFSubRegister = new IceRegister[]
        {
            new IceRegister("PF PAD",    0x15, 1, 0x4, "0x0D", "R", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PF Latch",  0x1D, 1, 0x4, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.FullNibble, null)
        };

        /// <summary>
        /// Children of the RPT entry in Ny5Register: six cells at 0x50–0x55, the last of which is
        /// read as two bits only.
        /// </summary>
        internal static IceRegister[] RptSubRegister = new IceRegister[]
        {
            new IceRegister("RPT0",     0x50, 1, 0x4, "0x00", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("RPT1",     0x51, 1, 0x4, "0x01", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("RPT2",     0x52, 1, 0x4, "0x02", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("RPT3",     0x53, 1, 0x4, "0x03", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("RPT4",     0x54, 1, 0x4, "0x04", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("RPT5",     0x55, 1, 0x2, "0x07", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01, null)
        };

        /// <summary>
        /// Four VPR cells spaced eight addresses apart from 0x30; they are reached only through the
        /// VPR entry in Ny5State, which has no address of its own.
        /// </summary>
        internal static IceRegister[] VprSubRegister = new IceRegister[]
        {
            new IceRegister("VPR0",     0x30, 6, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("VPR1",     0x38, 6, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("VPR2",     0x40, 6, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("VPR3",     0x48, 6, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null)
        };

        #endregion RegisterMap

        #region Cosys 450~720

        /// <summary>
        /// Channel entries carry no address, length or width of their own; their values come from
        /// the sub-register arrays through GetSpecialLocationRegisterValue.
        /// </summary>
        internal static IceRegister[] Ny5Channel = new IceRegister[]
        {
            new IceRegister("CH0",      0, 0, 0, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true, 0xFFFFFFu, "CH0", Ch0SubRegister, true)),
            new IceRegister("CH1",      0, 0, 0, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true, 0xFFFFFFu, "CH1", Ch1SubRegister, true)),
            new IceRegister("CH2",      0, 0, 0, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true, 0xFFFFFFu, "CH2", Ch2SubRegister, true)),
            new IceRegister("CH3",      0, 0, 0, "--", "A", IceRegisterType.Channel, IceRegisterBitLocation.SpecialLocation,new SubIceRegister(true, 0xFFFFFFu, "CH3", Ch3SubRegister, true)),
        };

        /// <summary>
        /// C Flag and Z Flag share cell 0x69 and differ only in their bit location. RPT has its own
        /// six-cell range at 0x50 and also lists the RPT0–RPT5 cells as children.
        /// </summary>
        internal static IceRegister[] Ny5Register = new IceRegister[]
        {
            new IceRegister("C Flag",   0x69, 1, 0x1, "--", "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit1, null),
            new IceRegister("Z Flag",   0x69, 1, 0x1, "--", "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.OneBit0, null),
            new IceRegister("ACC",      0x68, 1, 0x4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("ROD1",     0x66, 1, 0x4, "0x06", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("ROD2",     0x67, 1, 0x2, "0x07", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("PC",       0x20, 6, 0x2, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("MPG",      0x6A, 1, 0x2, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("RPT",      0x50, 6, 0x4, "--", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, new SubIceRegister(true, 0xFFFFFFu, "RPT", RptSubRegister, false)),
            new IceRegister("XMD",      0x65, 1, 0x4, "0x05", "A", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullNibble, null)            
        };

        /// <summary>
        /// Several entries share a cell: QIO Flag, TO Flag and AUD read different bits of 0x04, TOF
        /// and INT_ONOFF split 0x0B, and AUD_ONOFF and AUD_SEL split 0x0C.
        /// </summary>
        internal static IceRegister[] Ny5State = new IceRegister[]
        {
            new IceRegister("QIO Flag", 0x04, 1, 0x1, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit1, null),
            new IceRegister("TO Flag",  0x04, 1, 0x1, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit0, null),
            new IceRegister("VOL",      0x00, 1, 0x4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("PFLG",     0x01, 1, 0x4, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("BT",       0x02, 1, 0x4, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("MIX",      0x03, 1, 0x4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("AUD",      0x04, 1, 0x2, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("INT",      0x0A, 1, 0x4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("IRLH",     0x6B, 1, 0x4, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.FullNibble, null),
            new IceRegister("CHNO",     0x6C, 1, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("DADT",     0x6D, 3, 0x2, "--", "R", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("STK",      0x28, 6, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("VPR",      0, 0, 0, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu, "VPR", VprSubRegister, true)),
            new IceRegister("TOF",      0x0B, 1, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
            new IceRegister("INT_ONOFF",0x0B, 1, 0x1, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit2, null),
            new IceRegister("AUD_ONOFF",0x0C, 1, 0x1, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit2, null),
            new IceRegister("AUD_SEL",  0x0C, 1, 0x2, "--", "A", IceRegisterType.SystemState, IceRegisterBitLocation.TwoBit01, null),
        };

        /// <summary>
        /// The port sets chosen by the constructor grow from two ports here, to four, five and six.
        /// All of them reuse the same per-port sub-register arrays, so the child IceRegister
        /// objects are shared between sets.
        /// </summary>
        internal static IceRegister[] Ny5APort = new IceRegister[]
        {
            new IceRegister("PA", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PA", PortASubRegister,  true)),
            new IceRegister("PB", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PB", PortBSubRegister,  true)),
        };
        /// <summary>
        /// Four-port set (PA–PD), used for bodies whose name contains NY5B.
        /// </summary>
        internal static IceRegister[] Ny5BPort = new IceRegister[]
        {
            new IceRegister("PA", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PA", PortASubRegister,  true)),
            new IceRegister("PB", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PB", PortBSubRegister,  true)),
            new IceRegister("PC", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PC", PortCSubRegister,  true)),
            new IceRegister("PD", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PD", PortDSubRegister,  true)),
        };
        /// <summary>
        /// Five-port set (PA–PE), the fallback for any body that none of the other tests match.
        /// </summary>
        internal static IceRegister[] Ny5CsPort = new IceRegister[]
        {
            new IceRegister("PA", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PA", PortASubRegister,  true)),
            new IceRegister("PB", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PB", PortBSubRegister,  true)),
            new IceRegister("PC", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PC", PortCSubRegister,  true)),
            new IceRegister("PD", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PD", PortDSubRegister,  true)),
            new IceRegister("PE", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PE", PortESubRegister,  true)),
        };
        /// <summary>
        /// Six-port set (PA–PF), used only for the four largest C bodies named in the constructor.
        /// </summary>
        internal static IceRegister[] Ny5ClPort = new IceRegister[]
        {
            new IceRegister("PA", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PA", PortASubRegister,  true)),
            new IceRegister("PB", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PB", PortBSubRegister,  true)),
            new IceRegister("PC", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PC", PortCSubRegister,  true)),
            new IceRegister("PD", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PD", PortDSubRegister,  true)),
            new IceRegister("PE", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PE", PortESubRegister,  true)),
            new IceRegister("PF", 0, 0, 0, "--", "A", IceRegisterType.Port, IceRegisterBitLocation.SpecialLocation, new SubIceRegister(true, 0xFFFFFFu,  "PF", PortFSubRegister,  true)),
        };

        /// <summary>
        /// Per-body memory sizes, found by GetMemoryInformation through an exact, case-sensitive
        /// match on the first argument. The first, second and last numbers are the same in every
        /// entry, and only the third and fourth vary. Every name is upper case, so a lower-case
        /// body name finds no entry.
        /// </summary>
        internal static MemoryInformation[] Ny5MemoryInfomations = new MemoryInformation[]
        {
            new MemoryInformation("NY5P025A", 4,	56,	4,		32768,  8),
            new MemoryInformation("NY5P055A", 4,	56,	9,		32768,  8),
            new MemoryInformation("NY5P085A", 4,	56,	13,		32768,  8),
            new MemoryInformation("NY5P185A", 4,	56,	28,		32768,  8),
            new MemoryInformation("NY5P345A", 4,	56,	52,		32768,  8),
            new MemoryInformation("NY5P520A", 4,	56,	78,		32768,  8),
            new MemoryInformation("NY5P720A", 4,	56,	108,	32768,  8),
            //A Code
            new MemoryInformation("NY5A003A", 4,	56,	1,		24576,  8),
            new MemoryInformation("NY5A005A", 4,	56,	1,		32768,  8),
            new MemoryInformation("NY5A008A", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5A011A", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5A018A", 4,	56,	3,		32768,  8),
            new MemoryInformation("NY5A025A", 4,	56,	4,		32768,  8),
            new MemoryInformation("NY5A035A", 4,	56,	5,		32768,  8),
            new MemoryInformation("NY5A045A", 4,	56,	7,		32768,  8),
            new MemoryInformation("NY5A055A", 4,	56,	9,		32768,  8),
            new MemoryInformation("NY5A065A", 4,	56,	10,		32768,  8),
            
            new MemoryInformation("NY5A003B", 4,	56,	1,		24576,  8),
            new MemoryInformation("NY5A005B", 4,	56,	1,		32768,  8),
            new MemoryInformation("NY5A008B", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5A011B", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5A018B", 4,	56,	3,		32768,  8),
            new MemoryInformation("NY5A025B", 4,	56,	4,		32768,  8),
            new MemoryInformation("NY5A035B", 4,	56,	5,		32768,  8),
            new MemoryInformation("NY5A045B", 4,	56,	7,		32768,  8),
            new MemoryInformation("NY5A055B", 4,	56,	9,		32768,  8),
            new MemoryInformation("NY5A065B", 4,	56,	10,		32768,  8),

            //B Code
            new MemoryInformation("NY5B005A", 4,	56,	1,		32768,  8),
            new MemoryInformation("NY5B008A", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5B011A", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5B018A", 4,	56,	3,		32768,  8),
            new MemoryInformation("NY5B025A", 4,	56,	4,		32768,  8),
            new MemoryInformation("NY5B035A", 4,	56,	5,		32768,  8),
            new MemoryInformation("NY5B045A", 4,	56,	7,		32768,  8),
            new MemoryInformation("NY5B055A", 4,	56,	9,		32768,  8),
            new MemoryInformation("NY5B065A", 4,	56,	10,		32768,  8),
            new MemoryInformation("NY5B075A", 4,	56,	12,		32768,  8),
            new MemoryInformation("NY5B085A", 4,	56,	13,		32768,  8),

            new MemoryInformation("NY5B005B", 4,	56,	1,		32768,  8),
            new MemoryInformation("NY5B008B", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5B011B", 4,	56,	2,		32768,  8),
            new MemoryInformation("NY5B018B", 4,	56,	3,		32768,  8),
            new MemoryInformation("NY5B025B", 4,	56,	4,		32768,  8),
            new MemoryInformation("NY5B035B", 4,	56,	5,		32768,  8),
            new MemoryInformation("NY5B045B", 4,	56,	7,		32768,  8),
            new MemoryInformation("NY5B055B", 4,	56,	9,		32768,  8),
            new MemoryInformation("NY5B065B", 4,	56,	10,		32768,  8),
            new MemoryInformation("NY5B075B", 4,	56,	12,		32768,  8),
            new MemoryInformation("NY5B085B", 4,	56,	13,		32768,  8),

            //C Code
            new MemoryInformation("NY5C112B", 4,	56,	17,		32768,  8),
            new MemoryInformation("NY5C132B", 4,	56,	20,		32768,  8),
            new MemoryInformation("NY5C158B", 4,	56,	24,		32768,  8),
            new MemoryInformation("NY5C158C", 4,	56,	24,		32768,  8),
            new MemoryInformation("NY5C185B", 4,	56,	28,		32768,  8),
            new MemoryInformation("NY5C185C", 4,	56,	28,		32768,  8),
            new MemoryInformation("NY5C225B", 4,	56,	34,		32768,  8),
            new MemoryInformation("NY5C265B", 4,	56,	40,		32768,  8),
            new MemoryInformation("NY5C305B", 4,	56,	46,		32768,  8),
            new MemoryInformation("NY5C305C", 4,	56,	46,		32768,  8),
            new MemoryInformation("NY5C345B", 4,	56,	52,		32768,  8),
            new MemoryInformation("NY5C345C", 4,	56,	52,		32768,  8),

            new MemoryInformation("NY5C450B", 4,	56,	68,		32768,  8),
            new MemoryInformation("NY5C520B", 4,	56,	78,		32768,  8),
            new MemoryInformation("NY5C640B", 4,	56,	96,		32768,  8),
            new MemoryInformation("NY5C720B", 4,	56,	108,	32768,  8),
        };

        #endregion Cosys 450~720

        #region Initialize

        /// <summary>
        /// Rebuilds the shared register group for this body. The name is upper-cased before
        /// matching, so case does not matter here. A name that contains NY5A anywhere gets ports
        /// A–B, one that contains NY5B gets A–D, and the four large C bodies listed get A–F. Any
        /// other name, including an unknown one, gets A–E; for example NY5C185B passes none of the
        /// first three tests and gets the five-port set.
        /// </summary>
        public Ny5IceMemoryDataProcessor(IEmulator iceDevice, string bodyName)
            : base(iceDevice, bodyName)
        {
            // Without the clear, a second instance would append after the first set, so
            // GetRegisterGroup would still return the first body's ports, and ParseRegisterValue
            // would visit every register twice.
            Ny5RegisterGroup.Clear();
            Ny5RegisterGroup.Add(Ny5Register);
            Ny5RegisterGroup.Add(Ny5State);
            Ny5RegisterGroup.Add(Ny5Channel);

            // The A and B cases use a substring test rather than a prefix test, and the A test
            // wins if a name contains both.
            string temp = BodyName.ToUpper();
            if(temp.Contains("NY5A"))
               Ny5RegisterGroup.Add(Ny5APort);
            else if(temp.Contains("NY5B"))
               Ny5RegisterGroup.Add(Ny5BPort);
            else if(temp == ("NY5C450B") ||
                    temp == ("NY5C520B") ||
                    temp == ("NY5C640B") ||
                    temp == ("NY5C720B"))
               Ny5RegisterGroup.Add(Ny5ClPort);
            else
               Ny5RegisterGroup.Add(Ny5CsPort);

        }

        #endregion Initialize

        /// <summary>
        /// Searches every array in the shared group through the base helper, so the result depends
        /// on the port set the latest constructor chose.
        /// </summary>
        public override bool GetRegisterData(string registerName, out IceRegister register)
        {
            return GetRegisterData(registerName, Ny5RegisterGroup, out register);
        }

        /// <summary>
        /// Uses the enum's numeric value as a list index, so the values of IceRegisterType have to
        /// line up with the add order in the constructor. A value past the fourth array makes the
        /// List indexer throw ArgumentOutOfRangeException instead of returning false; the method
        /// itself never returns false.
        /// </summary>
        public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            int group = (int)type;
            registerGroup = Ny5RegisterGroup[group];
            return true;
        }

        /// <summary>
        /// Gives the base helper the shared group, so only registers in the set built by the latest
        /// constructor are searched.
        /// </summary>
        public override IceRegister GetParentRegister(IceRegister subRegister)
        {
            return GetParentRegister(subRegister, Ny5RegisterGroup);
        }

        #region ICE Handling

        /// <summary>
        /// Maps a RAM cell index to its bus address by adding 0x100, so RAM cell 0x2A is written at
        /// 0x12A; the result is whatever WriteBus reports.
        /// </summary>
        public override bool SetRamData(int address, int data)
        {
            return IceDevice.WriteBus(address + RamDataStartAddress, data);
        }

        /// <summary>
        /// Returns the sizes from the first table entry named exactly bodyName. A RAM answer
        /// reports that entry's RAM page count, bytes per page and SFR count; a ROM answer reports
        /// zero SFRs. If no entry matches, or the type is neither Ram nor Rom, false is returned
        /// and all four fields stay at -1.
        /// </summary>
        public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
            foreach (MemoryInformation memoryInformation in Ny5MemoryInfomations)
            {
                if (memoryInformation.BodyName == bodyName)
                {
                    // A type other than Ram or Rom matches no case, and the scan moves on to the
                    // remaining entries.
                    switch (type)
                    {
                        case MemoryTypes.Ram:
                            memoryPadInfo.MemoryPageNumber = memoryInformation.RamPageNumber;
                            memoryPadInfo.BytesPerPage = memoryInformation.RamBytesPerPage;
                            memoryPadInfo.SfrNumber = memoryInformation.SfrNumber;
                            memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                            return true;
                        case MemoryTypes.Rom:
                            memoryPadInfo.MemoryPageNumber = memoryInformation.RomPageNumber;
                            memoryPadInfo.BytesPerPage = memoryInformation.RomBytesPerPage;
                            memoryPadInfo.SfrNumber = 0;
                            memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false with outData null when the emulator is not an ICEDevice2 or the read
        /// fails; otherwise it returns the decoded image from ConvertToBinData, and true when that
        /// image is non-null.
        /// </summary>
        protected override bool GetRomDataFromIce(out byte[] outData)
        {
            outData = null;
            // The ROM is read back through an ICEDevice2 only; with any other emulator there is
            // no ROM data.
            var ice = IceDevice as ICEDevice2;
            if (ice == null)
            {
                return false;
            }
            byte[] receive;
            if (!ice.ReadRomData(out receive))
            {
                return false;
            }
            outData = ConvertToBinData(receive);
            return outData != null;
        }
        #endregion ICE Handling

        /// <summary>
        /// Decodes a raw ROM dump in two passes. The first pass splits each whole 34-byte record
        /// and keeps only the low six bits of every byte; trailing bytes that do not fill a record
        /// are ignored. The second pass turns every 4 data bytes into two 10-bit words and packs
        /// each word into two output bytes, adding three more bits from an extra byte to the second
        /// byte. An empty dump gives an empty array, and a dump shorter than one record gives all
        /// zeros.
        /// </summary>
        public override byte[] ConvertToBinData(byte[] receive)
        { 
            // Each 34-byte record in the dump is 32 data bytes followed by 2 bytes of extra bits.
            // For example, a 3400-byte dump holds 100 records: the rom buffer is 100 * 2 + 1 = 201
            // bytes and the dat buffer is at least 100 * 32 = 3200 bytes, because the loop writes
            // 100 * 32 = 3200 data bytes.
            var rom = new byte[receive.Length / 34 * 2 + 1];
            // dat is sized from what remains after rom, but never less than records * 32, so a
            // dump whose length is an exact multiple of 34 still has room for its last data byte.
            var dat = new byte[Math.Max(receive.Length - rom.Length, receive.Length / 34 * 32)];

            // dest and romDest index dat and rom, and src walks the dump 34 bytes per record.
            int dest = 0, romDest = 0, src = 0;
            for (int i = 0; i < receive.Length / 34; i++)
            {
                for (int j = 0; j < 32; j++)
                    dat[dest++] = (byte)(receive[src++] & 0x3F);
                rom[romDest++] = (byte)(receive[src++] & 0x3F);
                rom[romDest++] = (byte)(receive[src++] & 0x3F);
            }

            // The second pass restarts both read indexes. destw indexes result, which is as long
            // as dat, so any bytes past the last whole 16-byte group stay zero.
            dest = 0;
            romDest = 0;
            int destw = 0;
            var result = new byte[dat.Length];

            // Each pass reads 16 data bytes and one extra byte and writes 16 output bytes; all
            // four word pairs in the pass share that single extra byte.
            for (int i = 0; i < dat.Length / 16; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // A word is the low four bits of one byte shifted up six places, joined with
                    // the six bits of the next byte; for example bytes 0x05 and 0x2A give (0x05 <<
                    // 6) | 0x2A = 0x16A.
                    int low = ((dat[dest++] & 0xF) << 6) | (dat[dest++] & 0x3F);
                    int high = ((dat[dest++] & 0xF) << 6) | (dat[dest++] & 0x3F);
                    // The first byte holds the word's low eight bits. The second holds its top two
                    // bits in bits 0–1 and bits 0–2 of the extra byte in bits 2–4; with word 0x16A
                    // and extra byte 0x0B this writes 0x6A, then 0x01 | 0x0C = 0x0D.
                    result[destw++] = (byte)(low & 0xFF);
                    result[destw++] = (byte)(((low & 0x300) >> 8) | (((rom[romDest] << 2) & 0x1C)));
                    result[destw++] = (byte)(high & 0xFF);
                    // The second word takes bits 3–5 of the same extra byte instead: 0x0B >> 1 =
                    // 0x05, which masked with 0x1C gives 0x04.
                    result[destw++] = (byte)(((high & 0x300) >> 8) | (((rom[romDest] >> 1) & 0x1C)));
                }
                // The extra byte advances once per 16 data bytes, so the 32 data bytes of a record
                // use that record's two extra bytes over two passes.
                romDest++;
            }
            return result;
        }
        
        #region RegisterManager

        /// <summary>
        /// Rejects a dump shorter than 192 cells, giving a null output and parsing nothing.
        /// Otherwise it returns the first 192 cells cut to their low four bits, then updates the
        /// register values from the full, unmasked dump through ParseRegisterValue.
        /// </summary>
        protected override void ParseRegisterData(int[] regData, out int[] outData)
        {
            if (regData.Length < RegisterSize)
            {
                outData = null;
                return;
            }

            outData = new int[RegisterSize];
            for (int i = 0; i < RegisterSize; i++)
            {
                outData[i] = regData[i] & 0xF;
            }

            ParseRegisterValue(regData);
        }

        /// <summary>
        /// Needs at least 512 cells, and shorter input gives null. Cell i of the result is dump
        /// entry 0x100 + i cut to four bits, so RAM cell 0 comes from entry 0x100. Register values
        /// are left untouched.
        /// </summary>
        protected override void ParseRamData(int[] regData, out int[] outData)
        {
            if (regData.Length < (RamDataStartAddress + RamSize))
            {
                outData = null;
                return;
            }

            outData = new int[RamSize];

            for (int i = 0; i < RamSize; i++)
            {
                outData[i] = regData[RamDataStartAddress + i] & 0xF;
            }
        }
        #endregion RegisterManager


        #region Private Function

        /// <summary>
        /// An entry with a SpecialLocation has address, length and width 0 in these tables, so each
        /// of its children is read from the dump instead. When HasSubRegisters is false, nothing is
        /// read.
        /// </summary>
        protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
        {
            if (iceRegister.SubRegister.HasSubRegisters)
            {
                foreach (IceRegister temp in iceRegister.SubRegister.SubIceRegisters)
                {
                    GetRegisterValue(temp, regData);
                }
            }
        }

        /// <summary>
        /// Walks every top-level entry of every array in the shared group, in list order, and
        /// passes each one to GetRegisterValue. If the constructor has not built the group, nothing
        /// is read.
        /// </summary>
        protected void ParseRegisterValue(int[] regData)
        {
            foreach (IceRegister[] regs in Ny5RegisterGroup)
            {
                foreach (IceRegister reg in regs)
                {
                    GetRegisterValue(reg, regData);
                }
            }
        }

        #endregion Private Function
    }
}
