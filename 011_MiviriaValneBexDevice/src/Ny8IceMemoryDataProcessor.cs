/*
 * Describes the register maps and memory sizes of four NY8A chip bodies for an emulator device,
 * and turns raw data read from that device into register values, RAM copies and ROM images. The
 * constructor picks one chip's four register tables (system state, R-page, F-page and S-page) and
 * loads them into a static list shared by every instance. The lookup overrides and
 * ParseRegisterValue then walk that list. ParseRegisterData copies the register block and
 * refreshes every table entry from it. ParseRamData copies the RAM block, and GetRomDataFromIce
 * reads ROM through the device and unpacks it with ConvertToBinData. Because the list is static,
 * the most recently built instance decides which tables all instances use.
 */
using System.Collections.Generic;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// Declares no instance fields of its own, since every table here is static. Instances differ
    /// only in what the base class keeps from iceDevice and bodyName. The overrides reach the
    /// device through the base member IceDevice.
    /// </summary>
    internal class Ny8IceMemoryDataProcessor:IceMemoryDataProcessor
    {
        #region Constructor

        /// <summary>
        /// Runs after the base constructor, which gets the same two arguments, and then rebuilds
        /// the shared static Ny8RegisterGroup for the given body name. Example: building with
        /// "ny8a051a" upper-cases the name to NY8A051A and loads the four 051 tables. A later
        /// instance built for NY8A056A replaces those tables for both objects, because the list is
        /// static.
        /// </summary>
        public Ny8IceMemoryDataProcessor(IEmulator iceDevice,string bodyName):base(iceDevice, bodyName)
        {
            // Upper-casing makes the choice case-insensitive for the four known names. A null
            // bodyName makes ToUpper throw NullReferenceException here.
            var bodyNameUpper = bodyName.ToUpper();
            // Clearing first keeps the list at exactly four entries after each construction.
            // Without it, a second instance would append four more arrays. GetRegisterGroup
            // indexes from the front, so it would keep returning the first chip's tables.
            Ny8RegisterGroup.Clear();
            // Every branch adds its tables in the same order: system state, R-page, F-page,
            // S-page. This matches the names GetRegisterGroupNameArray returns. GetRegisterGroup
            // relies on this order because it uses the enum's integer value as the list index.
            if (bodyNameUpper == "NY8A053A")
            {
                Ny8RegisterGroup.Add(Ny8A053SystemState);
                Ny8RegisterGroup.Add(Ny8A053RPage);
                Ny8RegisterGroup.Add(Ny8A053FPage);
                Ny8RegisterGroup.Add(Ny8A053SPage);
            }
            else if (bodyNameUpper == "NY8A051A")
            {
                // The 051 tables differ from the 053 ones in several ways. Port B stops at bit 5,
                // and there is no PORTA or IOSTA entry. At address 11 the R-page has BPLCON where
                // the 053 has ABPLCON.
                Ny8RegisterGroup.Add(Ny8A051SystemState);
                Ny8RegisterGroup.Add(Ny8A051RPage);
                Ny8RegisterGroup.Add(Ny8A051FPage);
                Ny8RegisterGroup.Add(Ny8A051SPage);
            }
            else if (bodyNameUpper == "NY8A056A")
            {
                // The 056 tables add an eight-bit port A, APHCON at 265 and CMPCR at 270. They
                // also add a second timer block at S-page addresses 281 to 286, from TMR2 through
                // BZ2CR.
                Ny8RegisterGroup.Add(Ny8A056SystemState);
                Ny8RegisterGroup.Add(Ny8A056RPage);
                Ny8RegisterGroup.Add(Ny8A056FPage);
                Ny8RegisterGroup.Add(Ny8A056SPage);
            }
            else if (bodyNameUpper == "NY8A057A")
            {
                // NY8A057A has no tables of its own and reuses the very same 056 array objects.
                // Any edit to a Ny8A056 array therefore applies to both bodies. Only its
                // Ny8MemoryInfomations entry sets it apart.
                Ny8RegisterGroup.Add(Ny8A056SystemState);
                Ny8RegisterGroup.Add(Ny8A056RPage);
                Ny8RegisterGroup.Add(Ny8A056FPage);
                Ny8RegisterGroup.Add(Ny8A056SPage);
            }
            else
            {
                // Any other name, including an empty string, falls back to the 053 tables, so the
                // constructor never leaves the list empty. GetMemoryInformation has no such
                // fallback and returns false for unknown names.
                Ny8RegisterGroup.Add(Ny8A053SystemState);
                Ny8RegisterGroup.Add(Ny8A053RPage);
                Ny8RegisterGroup.Add(Ny8A053FPage);
                Ny8RegisterGroup.Add(Ny8A053SPage);
            }
        }

        #endregion Constructor

        #region Variable

        /// <summary>
        /// Number of register values ParseRegisterData requires and copies out. Longer input is
        /// accepted, but only indexes 0 to 255 end up in outData.
        /// </summary>
        private const int RegisterSize = 256;
        /// <summary>
        /// Number of values ParseRamData requires and copies. It equals RegisterSize, but it is
        /// applied to whatever array the caller passes for RAM.
        /// </summary>
        private const int RamSize = 256;
        /// <summary>
        /// Offset added to the array index in ParseRamData and to the bus address in SetRamData. At
        /// 0, RAM address n maps to array index n and to bus address n.
        /// </summary>
        private const int RamDataStartAddress = 0;
        /// <summary>
        /// Column count written into every MemoryPadInfo that GetMemoryInformation fills, for both
        /// RAM and ROM.
        /// </summary>
        private const int MemoryPadColumnNumber = 8;

        /// <summary>
        /// Holds the four register tables of the current chip, filled by the constructor. It is
        /// static, so all instances share one list and the last constructor to run wins. It starts
        /// empty, so calling GetRegisterGroup before any instance exists throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static List<IceRegister[]> Ny8RegisterGroup = new List<IceRegister[]>();
        //---------Sub Register Array-------------------------
        internal static IceRegister[] StatusSubRegisters = {
                                                new IceRegister("GP2", 3, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("GP1", 3, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("GP0", 3, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/TO Flag", 3, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PD Flag", 3, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("Z Flag", 3, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("DC Flag", 3, 1, 1, "Bit[1]", "A",IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("C Flag", 3, 1, 1, "Bit[0]", "A",IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Each sub-register array lists the named bit fields of one byte register. Every entry
        /// repeats its parent's address: 4 here, just as the STATUS entries above repeat 3. Each
        /// entry names its bits twice, as text such as Bit[7:6] and as an IceRegisterBitLocation
        /// value. FSR splits into a two-bit field at bits 7 and 6 and a six-bit field at bits 5 to
        /// 0.
        /// </summary>
        internal static IceRegister[] FsrSubRegisters = {
                                                new IceRegister("BK", 4, 1, 1, "Bit[7:6]", "A",IceRegisterType.RPage, IceRegisterBitLocation.TwoBit67),
                                                new IceRegister("FSR", 4, 1, 1, "Bit[5:0]", "A",IceRegisterType.RPage, IceRegisterBitLocation.SixBit012345),
                                            };
        /// <summary>
        /// Names port B bits 7 to 0 at address 6, one single-bit entry each. The 053 and 056 R-page
        /// tables reference this array. The 051 uses PortBSubRegisters51 instead, which stops at
        /// bit 5.
        /// </summary>
        internal static IceRegister[] PortBSubRegisters = {
                                                new IceRegister("PB7", 6, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("PB6", 6, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("PB5", 6, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("PB4", 6, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("PB3", 6, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PB2", 6, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PB1", 6, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("PB0", 6, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names all eight bits of PCON at address 8. The 051 and 053 R-pages share this array. The
        /// 056 uses PconSuRegisters56, which puts LVDEN at bit 5 and CMPEN at bit 2, where this
        /// array has GP4 and GP2.
        /// </summary>
        internal static IceRegister[] PconSubRegisters = {
                                                new IceRegister("WDTEN", 8, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("EIS", 8, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("GP4", 8, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("GP3", 8, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("LVREN", 8, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("GP2", 8, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("GP1", 8, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("GP0", 8, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names bits 7 to 0 of BWUCON at address 9. The 053 and 056 tables reference it, while the
        /// 051 uses BwuconSuRegisters51 with bits 5 to 0 only.
        /// </summary>
        internal static IceRegister[] BwuconSuRegisters = {
                                                new IceRegister("WUPB7", 9, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("WUPB6", 9, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("WUPB5", 9, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("WUPB4", 9, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("WUPB3", 9, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("WUPB2", 9, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("WUPB1", 9, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("WUPB0", 9, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Has only two fields: GP5 at bit 2, and a two-bit PCHBUF field at bits 1 and 0. Bits 7 to
        /// 3 of address 10 have no entry. The 051 and 053 parent entries carry 7, binary 00000111,
        /// which covers the same three bits.
        /// </summary>
        internal static IceRegister[] PchbufSubRegisters = {
                                                new IceRegister("GP5", 10, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PCHBUF", 10, 1, 1, "Bit[1:0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.TwoBit01),
                                            };
        /// <summary>
        /// Describes ABPLCON at address 11: port B bits 3 to 0 sit in the upper four bits and port
        /// A bits 3 to 0 in the lower four. The 053 and 056 R-pages use it. The 051 uses
        /// BplconSubRegisters, which keeps only the upper four entries.
        /// </summary>
        internal static IceRegister[] AbplconSubRegisters = {
                                                new IceRegister("/PLPB3", 11, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("/PLPB2", 11, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("/PLPB1", 11, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PLPB0", 11, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PLPA3", 11, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("/PLPA2", 11, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("/PLPA1", 11, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("/PLPA0", 11, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names five fields of INTE at address 14; bits 7, 5 and 4 have no entry. The parent
        /// entries carry 79, binary 01001111, which is bits 6, 3, 2, 1 and 0, exactly the bits
        /// listed here. The 056 uses InteSubRegisters56, which also fills bits 5 and 4.
        /// </summary>
        internal static IceRegister[] InteSubRegisters = {
                                                new IceRegister("WDTIE", 14, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T1IE", 14, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("INTIE", 14, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PBIE", 14, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0IE", 14, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes INTF at address 15, using the same bit positions as InteSubRegisters: WDTIF at
        /// 6, T1IF at 3, and INTIF, PBIF and T0IF at 2 to 0.
        /// </summary>
        internal static IceRegister[] IntfSubRegisters = {
                                                new IceRegister("WDTIF", 15, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T1IF", 15, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("INTIF", 15, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PBIF", 15, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0IF", 15, 1, 1, "Bit[0]", "A",IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names the T0MD fields at address 259, which is above 255 and so outside the block
        /// ParseRegisterData returns. These entries are typed SystemState, unlike the R-, F- and
        /// S-page sub-registers. PS0SEL spans bits 2 to 0. All three system-state tables reference
        /// this one array.
        /// </summary>
        internal static IceRegister[] T0MdSubRegisters = {
                                                new IceRegister("LCKTM0", 259, 1, 1, "Bit[7]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("INTEDG", 259, 1, 1, "Bit[6]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T0CS", 259, 1, 1, "Bit[5]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("T0CE", 259, 1, 1, "Bit[4]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("PS0WDT", 259, 1, 1, "Bit[3]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PS0SEL", 259, 1, 1, "Bit[2:0]", "A", IceRegisterType.SystemState, IceRegisterBitLocation.ThreeBit012),
                                            };
        /// <summary>
        /// Names bits 7 to 0 of IOSTB at address 262 in the F-page. The 053 and 056 F-pages use it;
        /// the 051 uses IostBSubRegisters51.
        /// </summary>
        internal static IceRegister[] IostBSubRegisters = {
                                                new IceRegister("IOPB7", 262, 1, 1, "Bit[7]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("IOPB6", 262, 1, 1, "Bit[6]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("IOPB5", 262, 1, 1, "Bit[5]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("IOPB4", 262, 1, 1, "Bit[4]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("IOPB3", 262, 1, 1, "Bit[3]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("IOPB2", 262, 1, 1, "Bit[2]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("IOPB1", 262, 1, 1, "Bit[1]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("IOPB0", 262, 1, 1, "Bit[0]",  "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names seven fields of PCON1 at address 271; bit 6 has no entry. The 051 and 053 F-pages
        /// share it. The 056 uses Pcon1SubRegisters56, which names bit 6 LVDOUT.
        /// </summary>
        internal static IceRegister[] Pcon1SubRegisters = {
                                                new IceRegister("GIE", 271, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("GP12", 271, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("GP11", 271, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("GP10", 271, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("GP9", 271, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("GP8", 271, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0EN", 271, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes T1CR1 at address 273. PWM1OEN and PWM1OAL carry "W", where the other fields
        /// carry "A". The parent entries use 199, binary 11000111, which is bits 7, 6, 2, 1 and 0,
        /// the five listed here.
        /// </summary>
        internal static IceRegister[] T1Cr1SubRegisters = {
                                                new IceRegister("PWM1OEN", 273, 1, 1, "Bit[7]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("PWM1OAL", 273, 1, 1, "Bit[6]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T1OS", 273, 1, 1, "Bit[2]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("T1RL", 273, 1, 1, "Bit[1]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T1EN", 273, 1, 1, "Bit[0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes T1CR2 at address 274. The parent value 63, binary 00111111, covers bits 5 to
        /// 0: T1CS, T1CE, /PS1EN and the three-bit PS1SEL.
        /// </summary>
        internal static IceRegister[] T1Cr2SubRegisters = {
                                                new IceRegister("T1CS", 274, 1, 1, "Bit[5]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("T1CE", 274, 1, 1, "Bit[4]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PS1EN", 274, 1, 1, "Bit[3]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PS1SEL", 274, 1, 1, "Bit[2:0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.ThreeBit012),
                                            };
        /// <summary>
        /// Describes BZ1CR at address 277: a one-bit field at bit 7 and a four-bit field at bits 3
        /// to 0. The parent value 143, binary 10001111, covers exactly those bits.
        /// </summary>
        internal static IceRegister[] Bz1CrSubRegisters = {
                                                new IceRegister("BZ1EN", 277, 1, 1, "Bit[7]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("BZ1FSEL", 277, 1, 1, "Bit[3:0]", "W", IceRegisterType.SPage, IceRegisterBitLocation.FourBit0123),
                                            };
        /// <summary>
        /// Describes IRCR at address 278; every entry is marked "W". The parent value 135, binary
        /// 10000111, is bits 7, 2, 1 and 0, the four listed.
        /// </summary>
        internal static IceRegister[] IrcrSubRegisters = {
                                                new IceRegister("IROSC358M", 278, 1, 1, "Bit[7]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("IRCSEL", 278, 1, 1, "Bit[2]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("IRF57K", 278, 1, 1, "Bit[1]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("IREN", 278, 1, 1, "Bit[0]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names bits 2 to 0 of TBHP at address 279, matching the parent value 7.
        /// </summary>
        internal static IceRegister[] TbhpSubRegisters = {
                                                new IceRegister("TBHP2", 279, 1, 1, "Bit[2]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("TBHP1", 279, 1, 1, "Bit[1]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("TBHP0", 279, 1, 1, "Bit[0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names bits 5 to 0 of TBHD at address 280, matching the parent value 63.
        /// </summary>
        internal static IceRegister[] TbhdSubRegisters = {
                                                new IceRegister("TBHD5", 280, 1, 1, "Bit[5]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("TBHD4", 280, 1, 1, "Bit[4]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("TBHD3", 280, 1, 1, "Bit[3]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("TBHD2", 280, 1, 1, "Bit[2]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("TBHD1", 280, 1, 1, "Bit[1]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("TBHD0", 280, 1, 1, "Bit[0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes OSCCR at address 287 for the 051 and 053: OPMD at bits 3 and 2 plus two
        /// single-bit fields. This matches the parent value 15, binary 00001111. The 056 uses
        /// OsccrSubRegisters56, which adds four fields in bits 7 to 4.
        /// </summary>
        internal static IceRegister[] OsccrSubRegisters = {
                                                new IceRegister("OPMD", 287, 1, 1, "Bit[3:2]", "A",IceRegisterType.SPage,IceRegisterBitLocation.TwoBit23),
                                                new IceRegister("STPHOSC", 287, 1, 1, "Bit[1]", "A",IceRegisterType.SPage,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("SELHOSC", 287, 1, 1, "Bit[0]", "A",IceRegisterType.SPage,IceRegisterBitLocation.OneBit0),
            };

        //-------NY8A051A SubRegister Array-------------------
        internal static IceRegister[] PortBSubRegisters51 = {
                                                new IceRegister("PB5", 6, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("PB4", 6, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("PB3", 6, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PB2", 6, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PB1", 6, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("PB0", 6, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names bits 5 to 0 of BWUCON for the 051 and leaves out bits 7 and 6, the same way
        /// PortBSubRegisters51 above does for port B. Its parent entry in Ny8A051RPage carries 63.
        /// </summary>
        internal static IceRegister[] BwuconSuRegisters51 = {
                                                new IceRegister("WUPB5", 9, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("WUPB4", 9, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("WUPB3", 9, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("WUPB2", 9, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("WUPB1", 9, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("WUPB0", 9, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes BPLCON for the 051 at address 11. It holds the four port B entries of
        /// AbplconSubRegisters without the port A ones, and its parent entry carries 255.
        /// </summary>
        internal static IceRegister[] BplconSubRegisters = {
                                                new IceRegister("/PLPB3", 11, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("/PLPB2", 11, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("/PLPB1", 11, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PLPB0", 11, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                            };
        /// <summary>
        /// Names bits 5 to 0 of BPHCON for the 051 at address 12, each as /PHPB followed by its bit
        /// number.
        /// </summary>
        internal static IceRegister[] BphconSubRegisters51 = {
                                                new IceRegister("/PHPB5", 12, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PHPB4", 12, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PHPB3", 12, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("/PHPB2", 12, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("/PHPB1", 12, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("/PHPB0", 12, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Names bits 5 to 0 of IOSTB for the 051 at address 262, paired with 63 in Ny8A051FPage.
        /// </summary>
        internal static IceRegister[] IostBSubRegisters51 = {
                                                new IceRegister("IOPB5", 262, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("IOPB4", 262, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("IOPB3", 262, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("IOPB2", 262, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("IOPB1", 262, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("IOPB0", 262, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes BODCON for the 051 at address 268, covering bits 5 to 0. Bit 3 is GP7 rather
        /// than a port B entry, as in the 053 array further down.
        /// </summary>
        internal static IceRegister[] BodconSubRegisters51 = {
                                                new IceRegister("ODPB5", 268, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("ODPB4", 268, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("GP7", 268, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("ODPB2", 268, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("ODPB1", 268, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("ODPB0", 268, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                            };

        //---------NY8A051A-----------------------
        internal static IceRegister[] Ny8A051SystemState = {
                                                new IceRegister("ACC", 288, 1, 8, "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PC", 2,2,10,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.SpecialLocation),
                                                new IceRegister("C Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit0),
                                                new IceRegister("Z Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit2),
                                                new IceRegister("DC Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0MD", 259, 1, 8, "A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullByte,
                                                    new SubIceRegister(true, 255, "T0MD", T0MdSubRegisters, false)),
                                            };
        /// <summary>
        /// Lists the 051 R-page registers at addresses 0 to 15; addresses 5, 7 and 13 have no
        /// entry. Registers with named bits carry a SubIceRegister pointing at a sub-register
        /// array, while INDF, TMR0 and PCL carry none. The system-state table just above lists ACC
        /// at 288 and PC at 2, the same address as PCL. Its C, Z and DC flags sit at bits 0, 2 and
        /// 1 of address 3, the bits StatusSubRegisters gives those names.
        /// </summary>
        internal static IceRegister[] Ny8A051RPage = {
                                                new IceRegister("INDF", 0, 1, 8, "R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("TMR0", 1, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("PCL", 2, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("STATUS", 3, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255, "STATUS", StatusSubRegisters, false)),
                                                new IceRegister("FSR", 4, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255, "FSR", FsrSubRegisters, false)),
                                                new IceRegister("PORTB", 6,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "PORTB", PortBSubRegisters51, false)),
                                                new IceRegister("PCON", 8,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON", PconSubRegisters, false)),
                                                new IceRegister("BWUCON", 9,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "BWUCON", BwuconSuRegisters51, false)),
                                                new IceRegister("PCHBUF", 10,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "PCHBUF", PchbufSubRegisters, false)),
                                                new IceRegister("BPLCON", 11,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BPLCON", BplconSubRegisters, false)),
                                                new IceRegister("BPHCON", 12,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BPHCON", BphconSubRegisters51, false)),
                                                new IceRegister("INTE", 14,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 79U, "INTE", InteSubRegisters, false)),
                                                new IceRegister("INTF", 15,1,8,"R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "INTF", IntfSubRegisters, false)),
                                            };
        /// <summary>
        /// Lists the 051 F-page registers at addresses 262 to 271. All of these addresses are above
        /// 255, beyond the copy ParseRegisterData returns in outData. PS0CV is the only one without
        /// a sub-register array.
        /// </summary>
        internal static IceRegister[] Ny8A051FPage = {
                                                new IceRegister("IOSTB", 262, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "IOSTB", IostBSubRegisters51, false)),
                                                new IceRegister("PS0CV", 266, 1, 8, "R", IceRegisterType.FPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BODCON", 268, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BODCON", BodconSubRegisters51, false)),
                                                new IceRegister("PCON1", 271, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON1", Pcon1SubRegisters, false)),
                                            };
        /// <summary>
        /// Lists the 051 S-page registers at addresses 272 to 287. It has the same ten entries as
        /// Ny8A053SPage and references the same sub-register arrays, so both stay in step only
        /// through those shared arrays.
        /// </summary>
        internal static IceRegister[] Ny8A051SPage = {
                                                new IceRegister("TMR1", 272, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("T1CR1", 273, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 199U, "T1CR1", T1Cr1SubRegisters, false)),
                                                new IceRegister("T1CR2", 274, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "T1CR2", T1Cr2SubRegisters, false)),
                                                new IceRegister("PWM1DUTY", 275, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PS1CV", 276, 1, 8, "R", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BZ1CR", 277, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 143U, "BZ1CR", Bz1CrSubRegisters, false)),
                                                new IceRegister("IRCR", 278, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 135U, "IRCR", IrcrSubRegisters, false)),
                                                new IceRegister("TBHP", 279, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "TBHP", TbhpSubRegisters, false)),
                                                new IceRegister("TBHD", 280, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "TBHD", TbhdSubRegisters, false)),
                                                new IceRegister("OSCCR", 287, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 15U, "OSCCR", OsccrSubRegisters, false)),
                                            };
        
        //-------NY8A053A Sub Register Array---------------
        internal static IceRegister[] PortASubRegisters53 = {
                                                new IceRegister("PA3", 5,1,1,"Bit[3]",  "A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PA2", 5,1,1,"Bit[2]",  "A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PA1", 5,1,1,"Bit[1]",  "A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("PA0", 5,1,1,"Bit[0]",  "A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit0),
            };
        /// <summary>
        /// Describes BPHCON for the 053 at address 12. Bit 3 is GP6, where the 056 array has
        /// /PHPB3.
        /// </summary>
        internal static IceRegister[] BphconSubRegisters53 = {
                                                new IceRegister("/PHPB7", 12, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("/PHPB6", 12, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("/PHPB5", 12, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PHPB4", 12, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("GP6", 12, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("/PHPB2", 12, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("/PHPB1", 12, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("/PHPB0", 12, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                                };
        /// <summary>
        /// Names port A bits 3 to 0 of IOSTA for the 053 at address 261, paired with 15 in
        /// Ny8A053FPage. PortASubRegisters53 above uses the same four-bit layout for PORTA at
        /// address 5.
        /// </summary>
        internal static IceRegister[] IostASubRegisters53 = {
                                                new IceRegister("IOPA3", 261, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("IOPA2", 261, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("IOPA1", 261, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("IOPA0", 261, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
            };
        /// <summary>
        /// Describes BODCON for the 053 at address 268: eight fields, with GP7 at bit 3.
        /// </summary>
        internal static IceRegister[] BodconSubRegisters53 = {
                                                new IceRegister("ODPB7", 268, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("ODPB6", 268, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("ODPB5", 268, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("ODPB4", 268, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("GP7", 268, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("ODPB2", 268, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("ODPB1", 268, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("ODPB0", 268, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
            };
        
        //--------NY8A053A------------
        internal static IceRegister[] Ny8A053SystemState = {
                                                new IceRegister("ACC", 288, 1, 8, "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PC", 2,2,10,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.SpecialLocation),
                                                new IceRegister("C Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit0),
                                                new IceRegister("Z Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit2),
                                                new IceRegister("DC Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0MD", 259, 1, 8, "A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullByte,
                                                    new SubIceRegister(true, 255, "T0MD", T0MdSubRegisters, false)),
            };
        /// <summary>
        /// Lists the R-page of the 053, which any unknown body name also gets. It matches the 051's
        /// R-page except for four things: it adds PORTA at 5, it uses the eight-bit port B and
        /// BWUCON arrays, it has ABPLCON, and it has its own BPHCON. The system-state table just
        /// above holds the same entries in the same order as the 051's.
        /// </summary>
        internal static IceRegister[] Ny8A053RPage = {
                                                new IceRegister("INDF", 0, 1, 8, "R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("TMR0", 1, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("PCL", 2, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("STATUS", 3, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255, "STATUS", StatusSubRegisters, false)),
                                                new IceRegister("FSR", 4, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255, "FSR", FsrSubRegisters, false)),
                                                new IceRegister("PORTA", 5,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 15U, "PORTA", PortASubRegisters53, false)),
                                                new IceRegister("PORTB", 6,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PORTB", PortBSubRegisters, false)),
                                                new IceRegister("PCON", 8,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON", PconSubRegisters, false)),
                                                new IceRegister("BWUCON", 9,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BWUCON", BwuconSuRegisters, false)),
                                                new IceRegister("PCHBUF", 10,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "PCHBUF", PchbufSubRegisters, false)),
                                                new IceRegister("ABPLCON", 11,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "ABPLCON", AbplconSubRegisters, false)),
                                                new IceRegister("BPHCON", 12,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BPHCON", BphconSubRegisters53, false)),
                                                new IceRegister("INTE", 14,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 79U, "INTE", InteSubRegisters, false)),
                                                new IceRegister("INTF", 15,1,8,"R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "INTF", IntfSubRegisters, false)),
            };
        /// <summary>
        /// Lists the 053 F-page: IOSTA and IOSTB at 261 and 262, then PS0CV, BODCON and PCON1.
        /// PS0CV carries no sub-register array.
        /// </summary>
        internal static IceRegister[] Ny8A053FPage = {
                                                new IceRegister("IOSTA", 261, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 15U, "IOSTA", IostASubRegisters53, false)),
                                                new IceRegister("IOSTB", 262, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "IOSTB", IostBSubRegisters, false)),
                                                new IceRegister("PS0CV", 266, 1, 8, "R", IceRegisterType.FPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BODCON", 268, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BODCON", BodconSubRegisters53, false)),
                                                new IceRegister("PCON1", 271, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON1", Pcon1SubRegisters, false)),
                                            };
        /// <summary>
        /// Lists the 053 S-page. It holds the same ten entries, sub-register arrays and values as
        /// the 051's.
        /// </summary>
        internal static IceRegister[] Ny8A053SPage = {
                                                new IceRegister("TMR1", 272, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("T1CR1", 273, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 199U, "T1CR1", T1Cr1SubRegisters, false)),
                                                new IceRegister("T1CR2", 274, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "T1CR2", T1Cr2SubRegisters, false)),
                                                new IceRegister("PWM1DUTY", 275, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PS1CV", 276, 1, 8, "R", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BZ1CR", 277, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 143U, "BZ1CR", Bz1CrSubRegisters, false)),
                                                new IceRegister("IRCR", 278, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 135U, "IRCR", IrcrSubRegisters, false)),
                                                new IceRegister("TBHP", 279, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "TBHP", TbhpSubRegisters, false)),
                                                new IceRegister("TBHD", 280, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "TBHD", TbhdSubRegisters, false)),
                                                new IceRegister("OSCCR", 287, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 15U, "OSCCR", OsccrSubRegisters, false)),
                                            };

        //-----NY8A056------
        internal static IceRegister[] PortASubRegisters56 = {
                                                new IceRegister("PA7",5,1,1,"Bit[7]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit7),
                                                new IceRegister("PA6",5,1,1,"Bit[6]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit6),
                                                new IceRegister("PA5",5,1,1,"Bit[5]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit5),
                                                new IceRegister("PA4",5,1,1,"Bit[4]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit4),
                                                new IceRegister("PA3",5,1,1,"Bit[3]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PA2",5,1,1,"Bit[2]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PA1",5,1,1,"Bit[1]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("PA0",5,1,1,"Bit[0]","A",IceRegisterType.RPage,IceRegisterBitLocation.OneBit0),
            };
        /// <summary>
        /// Describes PCON for the 056 at address 8. LVDEN at bit 5 and CMPEN at bit 2 take the
        /// positions PconSubRegisters gives to GP4 and GP2. The port A array just above names all
        /// eight bits of address 5.
        /// </summary>
        internal static IceRegister[] PconSuRegisters56 = {
                                                new IceRegister("WDTEN", 8, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("EIS", 8, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("LVDEN", 8, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("GP2", 8, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("LVREN", 8, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("CMPEN", 8, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("GP1", 8, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("GP0", 8, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                            };
        /// <summary>
        /// Describes PCHBUF for the 056 at address 10. DCMEN at bit 7 and XSPD_STP at bit 6 join
        /// GP3 and the two-bit PCHBUF field. XSPD_STP is the only R-page sub-register entry in
        /// these tables marked "W".
        /// </summary>
        internal static IceRegister[] PchbufSubRegisters56 = {
                                                new IceRegister("DCMEN", 10, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("XSPD_STP", 10, 1, 1, "Bit[6]", "W", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("GP3", 10, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PCHBUF", 10, 1, 1, "Bit[1:0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.TwoBit01),
                                            };
        /// <summary>
        /// Names all eight bits of BPHCON for the 056 at address 12, including /PHPB3 at bit 3.
        /// </summary>
        internal static IceRegister[] BphconSubRegisters56 = {
                                                new IceRegister("/PHPB7", 12, 1, 1, "Bit[7]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("/PHPB6", 12, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("/PHPB5", 12, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PHPB4", 12, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PHPB3", 12, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("/PHPB2", 12, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("/PHPB1", 12, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("/PHPB0", 12, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                                };
        /// <summary>
        /// Describes INTE for the 056, which adds T2IE and LVDIE at bits 5 and 4. Its parent entry
        /// carries 127, binary 01111111, which is bits 6 to 0.
        /// </summary>
        internal static IceRegister[] InteSubRegisters56 = {
                                                new IceRegister("WDTIE", 14, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T2IE", 14, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("LVDIE", 14, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("T1IE", 14, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("INTIE", 14, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PBIE", 14, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0IE", 14, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                                }; 
        /// <summary>
        /// Describes INTF for the 056, with the same bit positions as InteSubRegisters56, T2IF and
        /// LVDIF included.
        /// </summary>
        internal static IceRegister[] IntfSubRegisters56 = {
                                                new IceRegister("WDTIF", 15, 1, 1, "Bit[6]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T2IF", 15, 1, 1, "Bit[5]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("LVDIF", 15, 1, 1, "Bit[4]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("T1IF", 15, 1, 1, "Bit[3]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("INTIF", 15, 1, 1, "Bit[2]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("PBIF", 15, 1, 1, "Bit[1]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0IF", 15, 1, 1, "Bit[0]", "A", IceRegisterType.RPage, IceRegisterBitLocation.OneBit0),
                                                }; 
        /// <summary>
        /// Names bits 7 to 0 of IOSTA for the 056 at address 261.
        /// </summary>
        internal static IceRegister[] IostASubRegisters56 = {
                                                new IceRegister("IOPA7", 261, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("IOPA6", 261, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("IOPA5", 261, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("IOPA4", 261, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("IOPA3", 261, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("IOPA2", 261, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("IOPA1", 261, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("IOPA0", 261, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                                };        
        /// <summary>
        /// Describes APHCON at address 265, an F-page register that only the 056 tables contain. It
        /// names eight fields from bit 7 down to bit 0.
        /// </summary>
        internal static IceRegister[] AphconSubRegisters56 = {
                                                new IceRegister("/PHPA7", 265, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("/PHPA6", 265, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("/PLPA5", 265, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("/PHPA4", 265, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PHPA3", 265, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("/PHPA2", 265, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("/PHPA1", 265, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("/PHPA0", 265, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                                }; 
        /// <summary>
        /// Describes BODCON for the 056 at address 268. It has ODPB3 at bit 3, where the 051 and
        /// 053 arrays have GP7.
        /// </summary>
        internal static IceRegister[] BodconSubRegisters56 = {
                                                new IceRegister("ODPB7", 268, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("ODPB6", 268, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("ODPB5", 268, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("ODPB4", 268, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("ODPB3", 268, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("ODPB2", 268, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("ODPB1", 268, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("ODPB0", 268, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                                };  
        /// <summary>
        /// Describes CMPCR at address 270, found only in the 056 F-page. It has two four-bit
        /// groups, PS3 to PS0 and VS3 to VS0, each listed bit by bit rather than as one multi-bit
        /// field.
        /// </summary>
        internal static IceRegister[] CmpcrSubRegisters56 = {
                                                new IceRegister("PS3", 270, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("PS2", 270, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("PS1", 270, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("PS0", 270, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("VS3", 270, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("VS2", 270, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("VS1", 270, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("VS0", 270, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                                };
        /// <summary>
        /// Describes PCON1 for the 056 at address 271. It has LVDOUT at bit 6 and LVDS2 to LVDS0 at
        /// bits 4 to 2, and keeps GIE at bit 7 and T0EN at bit 0 as Pcon1SubRegisters does.
        /// </summary>
        internal static IceRegister[] Pcon1SubRegisters56 = {
                                                new IceRegister("GIE", 271, 1, 1, "Bit[7]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("LVDOUT", 271, 1, 1, "Bit[6]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("GP5", 271, 1, 1, "Bit[5]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("LVDS2", 271, 1, 1, "Bit[4]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("LVDS1", 271, 1, 1, "Bit[3]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("LVDS0", 271, 1, 1, "Bit[2]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("GP4", 271, 1, 1, "Bit[1]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T0EN", 271, 1, 1, "Bit[0]", "A", IceRegisterType.FPage, IceRegisterBitLocation.OneBit0),
                                                }; 
        /// <summary>
        /// Describes T2CR1 at address 282. It has the same layout as T1CR1, moved nine addresses up
        /// (273 + 9), with 2 in place of 1 in the names. Its parent entry carries 199, just as
        /// T1CR1's does.
        /// </summary>
        internal static IceRegister[] T2Cr1SubRegisters56 = {
                                                new IceRegister("PWM2OEN", 282, 1, 1, "Bit[7]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("PWM2OAL", 282, 1, 1, "Bit[6]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("T2OS", 282, 1, 1, "Bit[2]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit2),
                                                new IceRegister("T2RL", 282, 1, 1, "Bit[1]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("T2EN", 282, 1, 1, "Bit[0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                                }; 
        /// <summary>
        /// Describes T2CR2 at address 283, laid out like T1CR2 and nine addresses above it; its
        /// parent value is 63.
        /// </summary>
        internal static IceRegister[] T2Cr2SubRegisters56 = {
                                                new IceRegister("T2CS", 283, 1, 1, "Bit[5]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("T2CE", 283, 1, 1, "Bit[4]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("/PS2EN", 283, 1, 1, "Bit[3]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit3),
                                                new IceRegister("PS2SEL", 283, 1, 1, "Bit[2:0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.ThreeBit012),
                                                }; 
        /// <summary>
        /// Describes BZ2CR at address 286, laid out like BZ1CR at 277; its parent value is 143.
        /// </summary>
        internal static IceRegister[] Bz2CrSubRegisters56 = {
                                                new IceRegister("BZ2EN", 286, 1, 1, "Bit[7]", "W", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("BZ2FSEL", 286, 1, 1, "Bit[3:0]", "W", IceRegisterType.SPage, IceRegisterBitLocation.FourBit0123),
                                                }; 
        /// <summary>
        /// Describes OSCCR for the 056 at address 287. CMPOUT, CMPOE, CMPIF and CMPIE fill bits 7
        /// to 4, above the OPMD, STPHOSC and SELHOSC fields of OsccrSubRegisters. Its parent entry
        /// carries 255 rather than 15.
        /// </summary>
        internal static IceRegister[] OsccrSubRegisters56 = {
                                                new IceRegister("CMPOUT", 287, 1, 1, "Bit[7]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit7),
                                                new IceRegister("CMPOE", 287, 1, 1, "Bit[6]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit6),
                                                new IceRegister("CMPIF", 287, 1, 1, "Bit[5]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit5),
                                                new IceRegister("CMPIE", 287, 1, 1, "Bit[4]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit4),
                                                new IceRegister("OPMD", 287, 1, 1, "Bit[2:3]", "A", IceRegisterType.SPage, IceRegisterBitLocation.TwoBit23),
                                                new IceRegister("STPHOSC", 287, 1, 1, "Bit[1]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit1),
                                                new IceRegister("SELHOSC", 287, 1, 1, "Bit[0]", "A", IceRegisterType.SPage, IceRegisterBitLocation.OneBit0),
                                                }; 

        //--NY8A056A
        internal static IceRegister[] Ny8A056SystemState = {
                                                new IceRegister("C Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit0),
                                                new IceRegister("Z Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit2),
                                                new IceRegister("DC Flag", 3,1,1,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.OneBit1),
                                                new IceRegister("ACC", 288, 1, 8, "R", IceRegisterType.SystemRegister, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PC", 2,2,10,"A",IceRegisterType.SystemRegister,IceRegisterBitLocation.SpecialLocation),
                                                new IceRegister("T0MD", 259, 1, 8, "A",IceRegisterType.SystemRegister,IceRegisterBitLocation.FullByte,
                                                    new SubIceRegister(true, 255, "T0MD", T0MdSubRegisters, false)),
            };
        /// <summary>
        /// Lists the R-page used by both the 056 and the 057. The system-state table just above
        /// holds the same six entries as the 051 and 053 tables, but lists the three flags before
        /// ACC and PC.
        /// </summary>
        internal static IceRegister[] Ny8A056RPage = {
                                                new IceRegister("INDF", 0, 1, 8, "R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("TMR0", 1, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("PCL", 2, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte),
                                                new IceRegister("STATUS", 3, 1, 8, "A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255, "STATUS", StatusSubRegisters, false)),
                                                new IceRegister("FSR", 4,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "FSR", FsrSubRegisters, false)),
                                                new IceRegister("PORTA", 5,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PORTA", PortASubRegisters56, false)),
                                                new IceRegister("PORTB", 6,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PORTB", PortBSubRegisters, false)),
                                                new IceRegister("PCON", 8,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON", PconSuRegisters56, false)),
                                                new IceRegister("BWUCON", 9,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BWUCON", BwuconSuRegisters, false)),
                                                new IceRegister("PCHBUF", 10,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "PCHBUF", PchbufSubRegisters56, false)),
                                                new IceRegister("ABPLCON", 11, 1, 8, "A", IceRegisterType.RPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "ABPLCON", AbplconSubRegisters, false)),
                                                new IceRegister("BPHCON", 12,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BPHCON", BphconSubRegisters56, false)),
                                                new IceRegister("INTE", 14,1,8,"A",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 127U, "INTE", InteSubRegisters56, false)),
                                                new IceRegister("INTF", 15,1,8,"R",IceRegisterType.RPage,IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "INTF", IntfSubRegisters56, false)),
                                            };
        /// <summary>
        /// Lists the 056 F-page: seven registers from 261 to 271. It adds APHCON at 265 and CMPCR
        /// at 270 to the five registers of the 053 set.
        /// </summary>
        internal static IceRegister[] Ny8A056FPage = {
                                                new IceRegister("IOSTA", 261, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "IOSTA", IostASubRegisters56, false)),
                                                new IceRegister("IOSTB", 262, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "IOSTB", IostBSubRegisters, false)),
                                                new IceRegister("APHCON", 265, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "APHCON", AphconSubRegisters56, false)),
                                                new IceRegister("PS0CV", 266, 1, 8, "R", IceRegisterType.FPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BODCON", 268, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "BODCON", BodconSubRegisters56, false)),
                                                new IceRegister("CMPCR", 270, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "CMPCR", CmpcrSubRegisters56, false)),
                                                new IceRegister("PCON1", 271, 1, 8, "A", IceRegisterType.FPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "PCON1", Pcon1SubRegisters56, false)),
                                            };
        /// <summary>
        /// Lists the 056 S-page. It has the ten 053 entries plus TMR2 through BZ2CR at 281 to 286,
        /// each nine addresses above its timer-1 counterpart. OSCCR comes last at 287 and uses the
        /// 056 sub-register array.
        /// </summary>
        internal static IceRegister[] Ny8A056SPage = {
                                                new IceRegister("TMR1", 272, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("T1CR1", 273, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 199U, "T1CR1", T1Cr1SubRegisters, false)),
                                                new IceRegister("T1CR2", 274, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "T1CR2", T1Cr2SubRegisters, false)),
                                                new IceRegister("PWM1DUTY", 275, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PS1CV", 276, 1, 8, "R", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BZ1CR", 277, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 143U, "BZ1CR", Bz1CrSubRegisters, false)),
                                                new IceRegister("IRCR", 278, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 135U, "IRCR", IrcrSubRegisters, false)),
                                                new IceRegister("TBHP", 279, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 7U, "TBHP", TbhpSubRegisters, false)),
                                                new IceRegister("TBHD", 280, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "TBHD", TbhdSubRegisters, false)),
                                                new IceRegister("TMR2", 281, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("T2CR1", 282, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 199U, "T2CR1", T2Cr1SubRegisters56, false)),
                                                new IceRegister("T2CR2", 283, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 63U, "T2CR2", T2Cr2SubRegisters56, false)),
                                                new IceRegister("PWM2DUTY", 284, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("PS2CV", 285, 1, 8, "R", IceRegisterType.SPage, IceRegisterBitLocation.FullByte),
                                                new IceRegister("BZ2CR", 286, 1, 8, "W", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 143U, "BZ2CR", Bz2CrSubRegisters56, false)),
                                                new IceRegister("OSCCR", 287, 1, 8, "A", IceRegisterType.SPage, IceRegisterBitLocation.FullByte,new SubIceRegister(true, 255U, "OSCCR", OsccrSubRegisters56, false)),
                                            };
        
        /// <summary>
        /// Holds memory sizes per body name and is read only by GetMemoryInformation, which matches
        /// BodyName exactly. The four entries share every value except the fifth argument: 0x1000
        /// for NY8A057A against 0x800 for the others. Which argument feeds which property is fixed
        /// inside MemoryInformation.
        /// </summary>
        internal static MemoryInformation[] Ny8MemoryInfomations ={
                                                 new MemoryInformation("NY8A051A", 4, 48, 1, 0x800, 16),
                                                 new MemoryInformation("NY8A053A", 4, 48, 1, 0x800, 16),
                                                 new MemoryInformation("NY8A056A", 4, 48, 1, 0x800, 16),
                                                 new MemoryInformation("NY8A057A", 4, 48, 1, 0x1000, 16),
                                             };

        #endregion Variable

        #region Public Method

        /// <summary>
        /// Looks a register up by name in the current chip's tables through the base-class
        /// overload. The result depends on which body the most recent constructor loaded into the
        /// static list.
        /// </summary>
        public override bool GetRegisterData(string registerName, out IceRegister register)
        {
            return GetRegisterData(registerName,Ny8RegisterGroup,out register);
        }

        /// <summary>
        /// Returns one of the four tables by IceRegisterType. The enum value is cast to int and
        /// used as the list index. So the integer values of the four group types must be 0 to 3, in
        /// the order the constructor adds the tables. The method always returns true; a value
        /// outside the list raises ArgumentOutOfRangeException instead of returning false.
        /// </summary>
        public override bool GetRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            // The cast gives the enum's declared integer, and nothing checks it against
            // Ny8RegisterGroup.Count before indexing.
            var typeIndex = ((int)type);
            // The returned array is the static one itself, not a copy. A caller that replaces an
            // element changes what every instance sees.
            registerGroup = Ny8RegisterGroup[typeIndex];
            return true;
        }

        /// <summary>
        /// Finds the register whose sub-register list holds subRegister by handing the current
        /// static tables to the base overload.
        /// </summary>
        public override IceRegister GetParentRegister(IceRegister subRegister)
        {
            return GetParentRegister(subRegister, Ny8RegisterGroup);
        }

        /// <summary>
        /// Returns display names in the order the constructor adds the tables, so position i names
        /// Ny8RegisterGroup[i]. Each call builds a new array, so callers may change it freely.
        /// </summary>
        public override string[] GetRegisterGroupNameArray()
        {
            return new[] { "System State", "R-Page", "F-Page", "S-Page" };
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Takes the raw register block read from the device. Input shorter than RegisterSize
        /// yields outData = null and leaves the table values untouched, because the return comes
        /// before ParseRegisterValue. Otherwise the first 256 values are copied out and every table
        /// entry is refreshed from the full array. Example: a 290-value input gives a 256-value
        /// copy, while ParseRegisterValue still sees all 290.
        /// </summary>
        protected override void ParseRegisterData(int[] regData, out int[] outData)
        {
            // Only the length is checked; a null regData throws NullReferenceException here.
            if (regData.Length < RegisterSize)
            {
                outData = null;
                return;
            }
            // A fresh array, so outData never aliases the caller's input; values past index 255
            // are left out of it.
            var result = new int[RegisterSize];
            // Copies index by index; indexes 0 to 255 all exist because of the length check above.
            for (var i = 0; i < RegisterSize; i++)
            {
                result[i] = regData[i];
            }
            // Passes regData, not result, so the array the tables are parsed from still holds the
            // indexes above 255. T0MD, the F- and S-page entries and ACC have their addresses
            // there.
            ParseRegisterValue(regData);
            outData = result;
        }

        /// <summary>
        /// Copies RAM values starting at RamDataStartAddress; input shorter than RamSize gives
        /// outData = null. Unlike ParseRegisterData, it updates no register entries.
        /// </summary>
        protected override void ParseRamData(int[] regData, out int[] outData)
        {
            // As with registers, a null regData throws NullReferenceException at this length
            // check.
            if (regData.Length < RamSize)
            {
                outData = null;
                return;
            }
            var result = new int[RamSize];
            for (var i = 0; i < RamSize; i++)
            {
                // With RamDataStartAddress at 0, result[i] is regData[i]. For example, RAM address
                // 20 is read from index 20.
                result[i] = regData[RamDataStartAddress + i];
            }
            outData = result;
        }

        /// <summary>
        /// Reads program memory through the device and returns it in byte form. IceDevice must be
        /// an NY8ICEDevice. For any other emulator type, or when ReadRomData reports failure, the
        /// method returns false with outData null.
        /// </summary>
        protected override bool GetRomDataFromIce(out byte[] outData)
        {
            outData = null;
            // The as cast gives null instead of throwing when IceDevice is another type, so the
            // check below covers both a wrong type and a null device.
            var device = IceDevice as NY8ICEDevice;
            if (device == null)
            {
                return false;
            }
            byte[] rData;
            // A false from ReadRomData is passed on as false; outData stays null from the
            // assignment at the top.
            if (!device.ReadRomData(out rData))
            {
                return false;
            }
            // ConvertToBinData swaps each byte pair, inverts it and trims the second byte before
            // the image is handed back.
            outData = ConvertToBinData(rData);
            return true;
        }

        /// <summary>
        /// Writes one RAM value by bus address, offset by RamDataStartAddress, and returns whatever
        /// WriteBus returns. No range check is made on address here.
        /// </summary>
        public override bool SetRamData(int address, int data)
        {
            return IceDevice.WriteBus(address + RamDataStartAddress, data);
        }

        /// <summary>
        /// Fills the RAM or ROM layout for a body name. The name must match a Ny8MemoryInfomations
        /// entry exactly, case included, so "ny8a053a" finds nothing even though the constructor
        /// accepts it. If nothing matches, or the type is neither Ram nor Rom, the method returns
        /// false with all four fields at -1.
        /// </summary>
        public override bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            // These -1 defaults are what a caller receives whenever the method returns false.
            memoryPadInfo = new MemoryPadInfo(-1,-1,-1,-1);
            // Scans in array order and stops at the first entry whose name matches.
            foreach(var memoryInfomation in Ny8MemoryInfomations)
            {
                if (memoryInfomation.BodyName != bodyName) continue;
                // Only Ram and Rom are handled. Any other MemoryTypes value falls out of the
                // switch and the loop moves on. No second entry has the same name, so it ends at
                // return false.
                switch(type)
                {
                    // For RAM, the entry's page count, bytes per page and SfrNumber are copied,
                    // together with the fixed column count.
                    case MemoryTypes.Ram:
                        memoryPadInfo.MemoryPageNumber = memoryInfomation.RamPageNumber;
                        memoryPadInfo.BytesPerPage = memoryInfomation.RamBytesPerPage;
                        memoryPadInfo.SfrNumber = memoryInfomation.SfrNumber;
                        memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                        return true;
                    case MemoryTypes.Rom:
                        memoryPadInfo.MemoryPageNumber = memoryInfomation.RomPageNumber;
                        memoryPadInfo.BytesPerPage = memoryInfomation.RomBytesPerPage;
                        // For ROM, SfrNumber is set to 0 rather than taken from the entry.
                        memoryPadInfo.SfrNumber = 0;
                        memoryPadInfo.MemoryPadColumnNumber = MemoryPadColumnNumber;
                        return true;
                }
            }
            // Reached when no entry matches or the type is neither Ram nor Rom; memoryPadInfo
            // still holds the -1 defaults.
            return false;
        }
        
        /// <summary>
        /// Fills values for entries marked SpecialLocation. In these tables only PC carries that
        /// mark, and any other name leaves the register unchanged.
        /// </summary>
        protected override void GetSpecialLocationRegisterValue(IceRegister iceRegister, int[] regData)
        {
            var registerName = iceRegister.Name;
            // The comparison is exact and case-sensitive, so only an entry named "PC" is filled.
            if(registerName =="PC")
            {
                // PC's low byte is read from index 2, the same value PCL holds. Its upper bits
                // come from index 0x121 (289), shifted up eight places. regData therefore needs at
                // least 290 entries, or this throws IndexOutOfRangeException. Example: regData[2]
                // = 0x34 and regData[0x121] = 0x07 give 0x0734.
                iceRegister.Value = regData[0x2] | (regData[0x121] << 8);
                // Keeps the low 10 bits, matching the 10 in PC's table entry. So 0x0734 becomes
                // 0x0334. A high byte of 0xFF with low byte 0x34 gives 0xFF34, which the mask cuts
                // to 0x334.
                iceRegister.Value = iceRegister.Value & 0x3FF;
            }
        }

        /// <summary>
        /// Unpacks ROM bytes read from the device. Each input pair (a, b) becomes (~b, ~a &amp;
        /// 0x3F): the pair is swapped, every bit is inverted, and the second output byte keeps only
        /// its low six bits. Example: input 0x12, 0xF0 gives 0x0F, 0x2D. An empty array gives an
        /// empty one, and a null array throws NullReferenceException.
        /// </summary>
        public override byte[] ConvertToBinData(byte[] receive)
        {
            // The output has the input's length. With an odd length, the loop never writes the
            // last byte, so it stays 0.
            var buffer = new byte[receive.Length];
            for (var i = 0; i + 1 < receive.Length; i+=2)
            {
                // ~ works on the int the byte is promoted to, and the (byte) cast keeps its low
                // eight bits, so ~0xF0 is stored as 0x0F.
                buffer[i] = (byte)(~receive[i+1]);
                // The 0x3F mask clears the top two bits. For input 0x12, ~0x12 is 0xED in its low
                // byte, and 0xED & 0x3F is 0x2D.
                buffer[i+1] = (byte)((~receive[i])&0x3F);
            }
            return buffer;
        }

        /// <summary>
        /// 根据从ICE寄存器中读取的值,解析出整体寄存器的数据，存储至内部寄存器组中
        /// </summary>
        protected void ParseRegisterValue(int[] regData)
        {
            // Walks every register of every table in list order, system state first, and passes
            // each one to the base GetRegisterValue with the same regData. Entries that share an
            // address, such as the three flags and STATUS at 3, are each passed on their own.
            foreach (var g in Ny8RegisterGroup)
            {
                foreach (var r in g)
                {
                    GetRegisterValue(r, regData);
                }
            }
        }

        #endregion Private Method
    }
}
