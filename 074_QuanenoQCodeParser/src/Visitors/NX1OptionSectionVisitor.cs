/*
 * Sets up parsing of the option section for NX1 chips. The constructor first writes chip-dependent
 * defaults into ParseInfo. It then registers the option names this section accepts. The inherited
 * Visit flags statements that match none of them, then runs the item visitors from CreateVisitor.
 * The defaults are written before any item visitor runs, so a matching statement in the section
 * can replace them.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using System.Collections.Generic;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class NX1OptionSectionVisitor : OptionAndIOPinSectionsVisitor
    {
        public NX1OptionSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Initialize reads ParseInfo.CurrentChip, which VisitEssentialOptions assigns from the
            // IC body statement, so this visitor has to be built after that step.
            Initialize();
            Service.TokenTable = new List<string>() {
                    "Action_Realtime_Service",
                    "ADPCM_Echo_Delay",
                    "Interpolation",
                    "PP_IDLE_INTO_HALT",
                    "PP_Leakage_Flow",
                    "Record_ADPCM_SR",
                    "Variable_Compatible"
                    };//must in ascending sequence
        }
        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            // The inherited Visit calls each visitor's Visit in the order of this list. The LVD
            // and FD entries are taken from the IxbeZo option namespace by their full names.
            return new List<OptionItemVisitor>() 
                {
                     new Visitor_SPI(this),
                     new Visitor_Reset(this),
                     new Visitor_OSC(this),
                     new Visitor_TouchKey(this),
                     new Visitor_Debounce(this),
                     new Visitor_Voice_Output(this),
                     new Visitor_Random(this),
                     new Visitor_IR(this),
                     new Visitor_SoundLoction(this),
                     new Visitor_RealtimePlay(this),
                     new Visitor_SoundEffect(this),
                     new Visitor_LED_String(this),
                     new Visitor_I2C(this),
                     new Visitor_Storage(this),
                     new Visitor_RAMUsage(this),
                     new Visitor_WaveID(this),
                     new Visitor_Action(this),
                     new Visitor_CommonCode(this),
                     new SectionVisitors.Option.IxbeZo.Visitor_LVD(this),
                     new Visitor_CustomFilter(this),
                     new Visitor_RFC(this),
                     new Visitor_ADC_Input(this),
                     new SectionVisitors.Option.IxbeZo.Visitor_FD(this),
                     new Visitor_UART(this),
                     new Visitor_SoundDetection(this),
                     new Visitor_PitchDetection(this),
                     new Visitor_HideOption(this)

                };
        }

        private void Initialize()
        {
            // The high clock defaults to 32 MHz when the chip supports OSC8MPLLMode, and to 16 MHz
            // otherwise.
            ParseInfo.Options.OSC.HighClock = ParseInfo.CurrentChip.Supports(Quaneno.Core.HardwareFunction.OSC8MPLLMode) ? ClockMode.C_32MHz : ClockMode.C_16MHz;
            ParseInfo.Options.ScanKeyInterval = 1;
            // The key scan interval starts at 1 and SPI1 data access starts disabled, so a section
            // that omits these options still leaves defined values.
            ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Disable;
        }
    }
}
