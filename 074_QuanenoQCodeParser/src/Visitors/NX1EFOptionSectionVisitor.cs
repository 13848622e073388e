/*
 * Sets up option-section parsing for the NX1EF chip. The constructor first writes defaults into
 * ParseInfo, including the SPI0 flash access mode and the pins that mode occupies. It then
 * installs a new CodeVariableAssignStmtService that holds this chip's token names. The SPI0 mode
 * depends on whether the current chip reports quad mode, and the chosen pins are reserved and
 * locked through PinManager. CreateVisitor returns 28 handlers: 19 from the NX1 set, NX1EF
 * versions for SPI, reset, OSC, voice output, IR, I2C and ISP, and IxbeZo versions for LVD and FD.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NX1 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using NX1EF = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF;
using IxbeZo = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo;
using MicronPort = Quaneno.Core.MicronPort;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Option section visitor for the NX1EF chip, mixing NX1EF handlers with ones shared from the
    /// NX1 and IxbeZo sets.
    /// </summary>
    class NX1EFOptionSectionVisitor : OptionAndIOPinSectionsVisitor
    {
        public NX1EFOptionSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Initialize runs before Service is replaced on the next line. It works only through
            // ParseInfo and PinManager, not through Service.
            Initialize();
            // A fresh service replaces whatever Service held, so the token table below is attached
            // to this new object.
            Service = new CodeVariableAssignStmtService();
            Service.TokenTable = new List<string>() 
                                             {"Action_Realtime_Service",
"ADPCM_Echo_Delay",
"PP_IDLE_INTO_HALT",
"PP_Leakage_Flow",
"Record_ADPCM_SR",
"Variable_Compatible"
                                             };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            return new List<OptionItemVisitor>()
                       {
                           new NX1EF.Visitor_SPI(this),
                           new NX1EF.Visitor_Reset(this),
                           new NX1EF.Visitor_OSC(this),
                           new NX1.Visitor_TouchKey(this),
                           new NX1.Visitor_Debounce(this),
                           new NX1EF.Visitor_Voice_Output(this),
                           new NX1.Visitor_Random(this),
                           new NX1EF.Visitor_IR(this),
                           new NX1.Visitor_SoundLoction(this),
                           new NX1.Visitor_RealtimePlay(this),
                           new NX1.Visitor_SoundEffect(this),
                           new NX1.Visitor_LED_String(this),
                           new NX1EF.Visitor_I2C(this),
                           new NX1EF.Visitor_ISP(this),
                           new NX1.Visitor_Storage(this),
                           new NX1.Visitor_RAMUsage(this),
                           new NX1.Visitor_WaveID(this),
                           new NX1.Visitor_Action(this),
                           new NX1.Visitor_CommonCode(this),
                           new IxbeZo.Visitor_LVD(this),
                           new NX1.Visitor_CustomFilter(this),
                           new NX1.Visitor_RFC(this),
                           new NX1.Visitor_ADC_Input(this),
                           new IxbeZo.Visitor_FD(this),
                           new NX1.Visitor_UART(this),
                           new NX1.Visitor_SoundDetection(this),
                           new NX1.Visitor_PitchDetection(this), 
                           new NX1.Visitor_HideOption(this) 

                       };
        }

        void Initialize()
        {
            // The high clock starts at 48 MHz and the scan key interval at 1. SPI1 is always
            // single mode; only SPI0 varies with quad support.
            ParseInfo.Options.OSC.HighClock = Core.ClockMode.C_48MHz;
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = Core.SPIModeOption.Single;
            // Because of the null-conditional with == true, a missing CurrentChip or a QuadMode
            // that is false or null takes the dual branch.
            if (ParseInfo.CurrentChip?.QuadMode == true)
            {
                // Quad_144 mode claims six pins, P1.0 through P1.5.
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = Core.SPIModeOption.Quad_144;
                UsedSPIPin(new Core.IoPin(MicronPort.P1, 0), new Core.IoPin(MicronPort.P1, 1),
                           new Core.IoPin(MicronPort.P1, 2), new Core.IoPin(MicronPort.P1, 3),
                           new Core.IoPin(MicronPort.P1, 4), new Core.IoPin(MicronPort.P1, 5));
            }
            else
            {
                // Dual_112 claims only the first four of those pins, P1.0 through P1.3, so P1.4
                // and P1.5 are not reserved here.
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = Core.SPIModeOption.Dual_112;
                UsedSPIPin(new Core.IoPin(MicronPort.P1, 0), new Core.IoPin(MicronPort.P1, 1),
                           new Core.IoPin(MicronPort.P1, 2), new Core.IoPin(MicronPort.P1, 3));
            }
        }

        /// <summary>
        /// Marks each given pin as RESERVE and then locks it. An empty array changes nothing. For
        /// example, the quad branch passes six pins, so SetPin and LockPin each run six times.
        /// </summary>
        void UsedSPIPin(params Core.IoPin[] pins)
        {
            foreach (var pin in pins)
            {
                PinManager.SetPin(pin, Core.IOPinUsedType.RESERVE, false);
                PinManager.LockPin(pin);
            }
        }
    }
}
