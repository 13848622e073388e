/*
 * Supplies the chip-specific tables and parsing steps that a generic emulator memory processor
 * needs. Static arrays describe the registers, grouped as system registers, system state and
 * ports, with multi-slot registers broken into sub-registers; a second table maps body names to
 * RAM and ROM page geometry. The constructor refills one static group list and picks the port
 * group from the body name. Register lookup, group lookup, parent lookup and value parsing all
 * read that list, so a processor must be constructed before they can find anything. Register and
 * RAM dumps are cut to low nibbles, RAM writes use the same 128 offset, and ROM bytes are packed
 * in pairs.
 */
using System;
using System.Collections.Generic;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Overrides the base processor's lookup and parsing hooks with the fixed tables below. All
    /// register tables are static, so every instance reads and hands out the same IceRegister
    /// objects.
    /// </summary>
    internal class Ny4IceMemoryDataProcessor : IceMemoryDataProcessor
    {
        #region 常數定義
        /// <summary>
        /// Number of RAM cells ParseRamData copies out. Together with RamDataStartAddress it sets
        /// the minimum dump length of 256 entries.
        /// </summary>
        private const Int32 RamSize = 128;
        /// <summary>
        /// Offset of RAM inside the raw bus space, used both when reading (ParseRamData) and when
        /// writing (SetRamData). The two uses must stay equal, or a written cell would be read back
        /// from a different slot.
        /// </summary>
        private const Int32 RamDataStartAddress = 128;
        /// <summary>
        /// Register dump length: ParseRegisterData rejects anything shorter and returns exactly
        /// this many nibbles.
        /// </summary>
        private const Int32 RegisterSize = 80;
        /// <summary>
        /// Column count reported for both RAM and ROM by GetMemoryInformation, whatever the body
        /// name.
        /// </summary>
        private const Int32 MemoryPadColumnNumber = 8;
        #endregion

        #region 靜態欄位
        /// <summary>
        /// This list is static and refilled by each instance constructor, so it holds the groups of
        /// the most recently created processor.
        /// </summary>
        internal static List<IceRegister[]> Ny4RegisterGroup = new List<IceRegister[]>();

        #region Subregister

        #region PortA&B

        /// <summary>
        /// Sub-registers listed under the PA entry of the port groups. The second argument matches
        /// the hex address text where one is given (10 with 0x0A, 11 with 0x0B); the latch at 16
        /// has none. Static field initializers run in declaration order, so these arrays must stay
        /// above the group arrays that reference them, or those groups would capture null.
        /// </summary>
        internal static IceRegister[] PortASubRegister = new[]
                                                             {
                                                                 new IceRegister(
                                                                     "PA PAD", 10, 1, 4, "0x0A", "R", IceRegisterType.Port,
                                                                     IceRegisterBitLocation.FullNibble),
                                                                 new IceRegister(
                                                                     "PAIO", 11, 1, 4, "0x0B", "A", IceRegisterType.Port,
                                                                     IceRegisterBitLocation.FullNibble),
                                                                 new IceRegister(
                                                                     "PA Latch", 16, 1, 4, "--", "A",
                                                                     IceRegisterType.Port, IceRegisterBitLocation.FullNibble)
                                                             };

        /// <summary>
        /// Same layout as port A, at slots 12, 13 and 17. In this file only Ny4BPort refers to it,
        /// so it is used when the body name does not contain NY4A.
        /// </summary>
        internal static IceRegister[] PortBSubRegister = new[]
                                                             {
                                                                 new IceRegister(
                                                                     "PB PAD", 12, 1, 4, "0x0C", "R", IceRegisterType.Port,
                                                                     IceRegisterBitLocation.FullNibble),
                                                                 new IceRegister(
                                                                     "PBIO", 13, 1, 4, "0x0D", "A", IceRegisterType.Port,
                                                                     IceRegisterBitLocation.FullNibble),
                                                                 new IceRegister(
                                                                     "PB Latch", 17, 1, 4, "--", "A",
                                                                     IceRegisterType.Port, IceRegisterBitLocation.FullNibble)
                                                             };

        #endregion

        #region System State

        /// <summary>
        /// Five single-nibble entries at slots 0 through 4. The RPT parent in Ny4Register starts at
        /// 0 with a count of 5, so it covers exactly these slots.
        /// </summary>
        internal static IceRegister[] RptSubRegister = new[]
                                                           {
                                                               new IceRegister(
                                                                   "RPT0", 0, 1, 4, "0x00", "A", IceRegisterType.SystemRegister,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "RPT1", 1, 1, 4, "0x01", "A", IceRegisterType.SystemRegister,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "RPT2", 2, 1, 4, "0x02", "A", IceRegisterType.SystemRegister,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "RPT3", 3, 1, 4, "0x03", "A", IceRegisterType.SystemRegister,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "RPT4", 4, 1, 4, "0x04", "A", IceRegisterType.SystemRegister,
                                                                   IceRegisterBitLocation.FullNibble)
                                                           };

        /// <summary>
        /// Four one-bit flags that all sit in slot 9 and differ only in bit location (bits 0 to 3).
        /// Together they split the single SFR nibble declared in Ny4State.
        /// </summary>
        internal static IceRegister[] SfrSubRegister = new[]
                                                           {
                                                               new IceRegister(
                                                                   "TOF", 9, 1, 1, "0x09", "R", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.OneBit0),
                                                               new IceRegister(
                                                                   "QIOF", 9, 1, 1, "0x09", "R", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.OneBit1),
                                                               new IceRegister(
                                                                   "BTF", 9, 1, 1, "0x09", "R", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.OneBit2),
                                                               new IceRegister(
                                                                   "PFLG", 9, 1, 1, "0x09", "R", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.OneBit3)
                                                           };

        /// <summary>
        /// Three pieces at slots 65, 66 and 67, matching the DADT parent's start of 65 and count of
        /// 3. The top piece is a single bit, bit 0 of slot 67.
        /// </summary>
        internal static IceRegister[] DadtSubRegister = new[]
                                                            {
                                                                new IceRegister(
                                                                    "DADT_L", 65, 1, 4, "--", "R", IceRegisterType.SystemState,
                                                                    IceRegisterBitLocation.FullNibble),
                                                                new IceRegister(
                                                                    "DADT_M", 66, 1, 4, "--", "R", IceRegisterType.SystemState,
                                                                    IceRegisterBitLocation.FullNibble),
                                                                new IceRegister(
                                                                    "DADT_H", 67, 1, 1, "--", "R",
                                                                    IceRegisterType.SystemState,
                                                                    IceRegisterBitLocation.OneBit0)
                                                            };

        /// <summary>
        /// Slots 48 through 52, covered by the VPR parent (start 48, count 5). That parent is
        /// marked SpecialLocation, and the GetSpecialLocationRegisterValue override reads a parent
        /// by visiting these entries one by one.
        /// </summary>
        internal static IceRegister[] VprSubRegister = new[]
                                                           {
                                                               new IceRegister(
                                                                   "VPR0", 48, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "VPR1", 49, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "VPR2", 50, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "VPR3", 51, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.FullNibble),
                                                               new IceRegister(
                                                                   "VPR4", 52, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                   IceRegisterBitLocation.FullNibble)
                                                           };

        /// <summary>
        /// Two nibbles at slots 68 and 69 under the TMDT parent, which starts at 68 with a count of
        /// 2.
        /// </summary>
        internal static IceRegister[] TmdtSubRegister = new[]
                                                            {
                                                                new IceRegister(
                                                                    "TMDT_L", 68, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                    IceRegisterBitLocation.FullNibble),
                                                                new IceRegister(
                                                                    "TMDT_H", 69, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                                    IceRegisterBitLocation.FullNibble)
                                                            };

        /// <summary>
        /// Two nibbles at slots 70 and 71 under the TM parent, directly after the TMDT slots.
        /// </summary>
        internal static IceRegister[] TmSubRegister = new[]
                                                          {
                                                              new IceRegister(
                                                                  "TM_L", 70, 1, 4, "--", "R", IceRegisterType.SystemState,
                                                                  IceRegisterBitLocation.FullNibble),
                                                              new IceRegister(
                                                                  "TM_H", 71, 1, 4, "--", "R", IceRegisterType.SystemState,
                                                                  IceRegisterBitLocation.FullNibble)
                                                          };

        #endregion

        #region GroupArray

        /// <summary>
        /// Added first to the shared list by the constructor, so GetRegisterGroup returns it for a
        /// type whose numeric value is 0. C and Z share slot 43 and differ only in bit location
        /// (bit 1 and bit 0). PC spans five slots from 32, and RPT spans slots 0 to 4 with its
        /// pieces in RptSubRegister.
        /// </summary>
        internal static IceRegister[] Ny4Register = new[]
                                                        {
                                                            new IceRegister(
                                                                "C Flag", 43, 1, 1, "--", "R", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.OneBit1),
                                                            new IceRegister(
                                                                "Z Flag", 43, 1, 1, "--", "R", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.OneBit0),
                                                            new IceRegister(
                                                                "ACC", 42, 1, 4, "--", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.FullNibble),
                                                            new IceRegister(
                                                                "PC", 32, 5, 4, "--", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.FullNibble),
                                                            new IceRegister(
                                                                "ROD1", 6, 1, 4, "0x06", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.FullNibble),
                                                            new IceRegister(
                                                                "ROD2", 7, 1, 2, "0x07", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.TwoBit01),
                                                            new IceRegister(
                                                                "MPG", 45, 1, 1, "--", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.OneBit0),
                                                            new IceRegister(
                                                                "RPT", 0, 5, 4, "--", "A", IceRegisterType.SystemRegister,
                                                                IceRegisterBitLocation.FullNibble,
                                                                new SubIceRegister(true, 0xFFFFFu, "RPT", RptSubRegister, false))
                                                        };

        /// <summary>
        /// Added second to the shared list (index 1). Several entries are parents whose
        /// SubIceRegister points at the piece arrays above. SFR at slot 9 overlaps its four flag
        /// bits, and DADT, VPR, TMDT and TM overlap their pieces in the same way, so one dump slot
        /// can feed both a parent and a child.
        /// </summary>
        internal static IceRegister[] Ny4State = new[]
                                                     {
                                                         new IceRegister(
                                                             "FD", 8, 1, 4, "0x08", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble),
                                                         new IceRegister(
                                                             "SFR", 9, 1, 4, "0x09", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble,
                                                             new SubIceRegister(true, 0xFFFFFFu, "SFR", SfrSubRegister, false)),
                                                         new IceRegister(
                                                             "DADT_MSB", 20, 1, 4, "--", "R", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble),
                                                         new IceRegister(
                                                             "PAU/RES", 21, 1, 1, "--", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.OneBit0),
                                                         new IceRegister(
                                                             "BT", 24, 1, 4, "--", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble),
                                                         new IceRegister(
                                                             "DADT", 65, 3, 1, "--", "R", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble,
                                                             new SubIceRegister(true, 0xFFFFFFu, "DADT", DadtSubRegister, false)),
                                                         new IceRegister(
                                                             "VPR", 48, 5, 4, "--", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.SpecialLocation,
                                                             new SubIceRegister(true, 0xFFFFFFu, "VPR", VprSubRegister, false)),
                                                         new IceRegister(
                                                             "TMDT", 68, 2, 4, "--", "A", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble,
                                                             new SubIceRegister(true, 0xFFFFFFu, "TMDT", TmdtSubRegister, false)),
                                                         new IceRegister(
                                                             "TM", 70, 2, 4, "--", "R", IceRegisterType.SystemState,
                                                             IceRegisterBitLocation.FullNibble,
                                                             new SubIceRegister(true, 0xFFFFFFu, "TM", TmSubRegister, false))
                                                     };

        /// <summary>
        /// Port group chosen when the upper-cased body name contains NY4A, with port A only. The
        /// parent has zero start, count and width; its content lives in PortASubRegister, which
        /// GetSpecialLocationRegisterValue visits.
        /// </summary>
        internal static IceRegister[] Ny4APort = new[]
                                                     {
                                                         new IceRegister(
                                                             "PA", 0, 0, 0, "--", "R", IceRegisterType.Port,
                                                             IceRegisterBitLocation.SpecialLocation,
                                                             new SubIceRegister(true, 0xFFFFFFu, "PA", PortASubRegister, true))
                                                     };

        /// <summary>
        /// Port group for every other body name. Its first entry repeats the Ny4APort entry and
        /// points at the same PortASubRegister array, so both groups share those sub-register
        /// objects. The second entry is named PB and uses PortBSubRegister.
        /// </summary>
        internal static IceRegister[] Ny4BPort = new[]
                                                     {
                                                         new IceRegister(
                                                             "PA", 0, 0, 0, "--", "R", IceRegisterType.Port,
                                                             IceRegisterBitLocation.SpecialLocation,
                                                             new SubIceRegister(true, 0xFFFFFFu, "PA", PortASubRegister, true)),
                                                         new IceRegister(
                                                             "PB", 0, 0, 0, "--", "R", IceRegisterType.Port,
                                                             IceRegisterBitLocation.SpecialLocation,
                                                             new SubIceRegister(true, 0xFFFFFFu, "PB", PortBSubRegister, true))
                                                     };
        #endregion

        #region MemoryInfomation

        /// <summary>
        /// Lookup table for GetMemoryInformation, searched linearly by exact body name; a name
        /// missing here yields false. The first matching row wins, so a duplicated name would hide
        /// every later row with that name.
        /// </summary>
        internal static MemoryInformation[] Ny4MemoryInfomations = new[]
                                                                       {
                                                                           new MemoryInformation(
                                                                               "NY4P005A", 2, 48, 1, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4P018A", 2, 48, 3, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4P045A", 2, 48, 7, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4P065B", 2, 48, 10, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4P105A", 2, 48, 16, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4P165A", 2, 48, 25, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A003A", 2, 48, 1, 12 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A005A", 2, 48, 1, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A008A", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A011A", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A003B", 2, 48, 1, 12 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A005B", 2, 48, 1, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A008B", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4A011B", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B003A", 2, 48, 1, 12 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B005A", 2, 48, 1, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B008A", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B011A", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B018A", 2, 48, 3, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B025A", 2, 48, 4, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B035A", 2, 48, 5, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B045A", 2, 48, 7, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B055A", 2, 48, 9, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B065A", 2, 48, 10, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B075A", 2, 48, 12, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B085A", 2, 48, 13, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B095A", 2, 48, 15, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B105A", 2, 48, 16, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B003B", 2, 48, 1, 12 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B005B", 2, 48, 1, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B008B", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B011B", 2, 48, 2, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B018B", 2, 48, 3, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B025B", 2, 48, 4, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B035B", 2, 48, 5, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B045B", 2, 48, 7, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B055B", 2, 48, 9, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B065B", 2, 48, 10, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B075B", 2, 48, 12, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B085B", 2, 48, 13, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B095B", 2, 48, 15, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B105B", 2, 48, 16, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B115B", 2, 48, 18, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B125B", 2, 48, 19, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B145B", 2, 48, 22, 16 * 2048, 16),
                                                                           new MemoryInformation(
                                                                               "NY4B165B", 2, 48, 25, 16 * 2048, 16),
                                                                       };

        #endregion
        #endregion
        #endregion

        #region 建構子
        /// <summary>
        /// bodyName goes to the base constructor and is read back through BodyName. A name need not
        /// appear in Ny4MemoryInfomations: any name without NY4A, listed or not, gets the two-port
        /// group.
        /// </summary>
        public Ny4IceMemoryDataProcessor(IEmulator iceDevice, String bodyName)
            : base(iceDevice, bodyName)
        {
            // The register group list is static and shared by every instance. Each construction
            // clears the list and adds its three arrays, so it holds the latest processor's groups.
            Ny4RegisterGroup.Clear();
            // Insertion order fixes the indexes GetRegisterGroup relies on: system registers at 0,
            // system state at 1 and ports at 2. The same order is used by
            // GetRegisterGroupNameArray.
            Ny4RegisterGroup.Add(Ny4Register);
            Ny4RegisterGroup.Add(Ny4State);

            // Upper-casing makes the NY4A test case-insensitive, so "ny4a003a" also selects the
            // port-A-only group.
            var tmpBodyName = BodyName.ToUpper();
            Ny4RegisterGroup.Add(tmpBodyName.Contains("NY4A") ? Ny4APort : Ny4BPort);
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Passes the shared list to the inherited overload, which does the name search and sets
        /// register. This override only supplies the list.
        /// </summary>
        public override Boolean GetRegisterData(String registerName, out IceRegister register)
        {
            return GetRegisterData(registerName, Ny4RegisterGroup, out register);
        }

        /// <summary>
        /// Maps a register type to a list index. Port always goes to index 2, and any other type
        /// uses its numeric enum value directly.
        /// </summary>
        public override Boolean GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            var groupIdx = (Int32)type;
            if (type == IceRegisterType.Port)
            {
                // A value outside 0 to 2, or an empty list before any construction, makes the List
                // indexer throw ArgumentOutOfRangeException instead of returning false.
                groupIdx = 2;
            }
            // The index into the shared list assumes the three groups this constructor adds sit at
            // positions 0-2. Those entries come from the most recently constructed instance.
            registerGroup = Ny4RegisterGroup[groupIdx];
            // No path through this method returns false.
            return true;
        }

        /// <summary>
        /// Supplies the shared list to the inherited overload, which performs the search for
        /// subRegister.
        /// </summary>
        public override IceRegister GetParentRegister(IceRegister subRegister)
        {
            return GetParentRegister(subRegister, Ny4RegisterGroup);
        }

        /// <summary>
        /// Names come in the same order as the groups the constructor adds, so position i names
        /// Ny4RegisterGroup[i]. A new array is built on every call, so a caller can change it
        /// freely.
        /// </summary>
        public override String[] GetRegisterGroupNameArray()
        {
            return new[]
                   {
                       "System Register", "System State", "Port"
                   };
        }

        public override bool SetRamData(int address, int data)
        {
            // Shifts the RAM address into bus space, so address 5 writes bus address 133. The
            // result is whatever WriteBus reports.
            return IceDevice.WriteBus(address + RamDataStartAddress, data);
        }
        /// <summary>
        /// Finds the given bodyName in Ny4MemoryInfomations and copies either its RAM or its ROM
        /// geometry into memoryPadInfo. The bodyName argument is used here, not the instance's
        /// BodyName.
        /// </summary>
        public override Boolean GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            // Every field set to -1 marks the not-found result; the caller gets these values
            // whenever false is returned.
            memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
            foreach (var infomation in Ny4MemoryInfomations)
            {
                // Exact, case-sensitive comparison, unlike the upper-cased NY4A test in the
                // constructor.
                if (infomation.BodyName != bodyName)
                {
                    continue;
                }
                // A type other than Ram or Rom matches no case, so the loop moves on. Since the
                // table's names are distinct, the call then ends with false and the -1 values.
                switch (type)
                {
                    case MemoryTypes.Ram:
                        memoryPadInfo.MemoryPageNumber = infomation.RamPageNumber;
                        memoryPadInfo.BytesPerPage = infomation.RamBytesPerPage;
                        memoryPadInfo.SfrNumber = infomation.SfrNumber;
                        memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                        return true;
                    case MemoryTypes.Rom:
                        memoryPadInfo.MemoryPageNumber = infomation.RomPageNumber;
                        memoryPadInfo.BytesPerPage = infomation.RomBytesPerPage;
                        // ROM reports no SFR count; it is fixed at 0 rather than taken from the
                        // table.
                        memoryPadInfo.SfrNumber = 0;
                        memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                        return true;
                }
            }
            // Reached for a body name not in the table or for a memory type without a case.
            return false;
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Copies the first 80 dump entries as low nibbles into outData, then fills the register
        /// objects from the same dump. A dump shorter than 80 entries yields null and leaves
        /// register values as they were.
        /// </summary>
        protected override void ParseRegisterData(int[] regData, out int[] outData)
        {
            if (regData.Length < RegisterSize)
            {
                outData = null;
                return;
            }
            outData = new Int32[RegisterSize];
            for (var i = 0; i < RegisterSize; i++)
            {
                // Keeps bits 0 to 3 only, so 0x5C becomes 0x0C. Entries past index 79 are ignored.
                outData[i] = regData[i] & 0x0f;
            }
            // Register values are read from regData as passed in, not from the masked copy. The
            // walk covers every group in the shared list.
            ParseRegisterValue(regData);
        }

        /// <summary>
        /// Extracts RAM from a full dump: entries 128 to 255 become outData[0] to outData[127].
        /// </summary>
        protected override void ParseRamData(int[] regData, out int[] outData)
        {
            // Needs at least 256 entries; anything shorter yields null.
            if (regData.Length < RamDataStartAddress + RamSize)
            {
                outData = null;
                return;
            }
            outData = new Int32[RamSize];
            for (var i = 0; i < RamSize; i++)
            {
                // Example: regData[130] = 0x3A gives outData[2] = 0x0A.
                outData[i] = regData[RamDataStartAddress + i] & 0x0f;
            }
        }

        /// <summary>
        /// Reads ROM only when the device object is an ICEDevice2. A device of another type, a
        /// failed read or a null conversion each give false with outData set to null.
        /// </summary>
        protected override Boolean GetRomDataFromIce(out Byte[] outData)
        {
            outData = null;
            var ice = IceDevice as ICEDevice2;
            if (ice == null)
            {
                return false;
            }
            Byte[] receive;
            if (!ice.ReadRomData(out receive))
            {
                return false;
            }
            // Packs the raw byte pairs into 10-bit words; see ConvertToBinData.
            outData = ConvertToBinData(receive);
            if (outData == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a SpecialLocation parent by reading its sub-registers in array order. For PA this
        /// means PA PAD, PAIO and then PA Latch.
        /// </summary>
        protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
        {
            // Without sub-registers, this method gives the parent no value.
            if (!iceRegister.SubRegister.HasSubRegisters)
            {
                return;
            }
            foreach (var subRegister in iceRegister.SubRegister.SubIceRegisters)
            {
                GetRegisterValue(subRegister, regData);
            }
        }

        /// <summary>
        /// Calls GetRegisterValue once for each entry listed directly in a group, in list order:
        /// system registers, then system state, then ports.
        /// </summary>
        protected void ParseRegisterValue(Int32[] regData)
        {
            // The walk visits every group in the shared list, which holds the three groups of the
            // most recently constructed instance.
            foreach (var registerGroup in Ny4RegisterGroup)
            {
                foreach (var registerData in registerGroup)
                {
                    GetRegisterValue(registerData, regData);
                }
            }
        }
        #endregion

        #region Public Conversion
        /// <summary>
        /// Packs each input byte pair into one 10-bit value and writes it back as two bytes, low
        /// byte first, so the output has the same length as the input. An empty input gives an
        /// empty array.
        /// </summary>
        public override Byte[] ConvertToBinData(Byte[] receive)
        {
            var outData = new Byte[receive.Length];
            // Steps by two, so an odd-length input reads past the end on its last pair and throws
            // IndexOutOfRangeException.
            for (var idx = 0; idx < outData.Length; idx += 2)
            {
                // The first byte supplies bits 6 to 9 from its low nibble, and the second byte
                // supplies bits 0 to 5 from its low six bits. Example: 0x0B and 0x25 give (0xB <<
                // 6) | 0x25 = 0x2C0 | 0x25 = 0x2E5.
                var result = ((receive[idx] & 0xf) << 6) | ((receive[idx + 1] & 0x3f));
                outData[idx] = (Byte) (result & 0xff);
                // The low byte 0xE5 goes first, then the top two bits (0x2E5 >> 8 = 2), so the
                // second output byte always lies between 0 and 3.
                outData[idx + 1] = (Byte) ((result >> 8) & 0x03);
            }
            return outData;
        }
        #endregion
    }
}
