/*
 * Sets up option-section parsing for the NY7A chip. The constructor writes scan-key and time-base
 * defaults to ParseInfo and puts eleven option token names on the inherited Service. CreateVisitor
 * returns thirteen handlers. Debounce, OSC, IR, SPI and an NY7A voice output version come from the
 * VALRATRA set, and the rest come from the NY5, NY6, NX1 and IxbeZo sets.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NX1 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using NY5 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5;
using IxbeZo = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo;
using NY6 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6;
using VALRATRA = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA;

namespace Quaneno.QCode.Parser.Visitors
{
    class OptionSectionsVisitor_NY7A:OptionAndIOPinSectionsVisitor
    {
        public OptionSectionsVisitor_NY7A(QCodeCodeVisitor visito)
            : base(visito)
        {
            Initialize();
            // The list keeps the inherited Service rather than creating a new one.
            // Melody_PlayChannel, Melody_RepeatMark and QFID_StbTime appear in no other chip's
            // table here.
            Service.TokenTable = new List<string>() 
                                             {"Melody_DynamicChannel",
"Melody_MaxSingleNote",
"Melody_OKON_BgNote",
"Melody_PlayChannel",
"Melody_RapidOff",
"Melody_RapidOffTime",
"Melody_RapidOffLevel",
"Melody_RepeatMark",
"QFID_StbTime",
"RampDownDelay",
"SleepTime"
                                             };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            // Every call builds new handler objects bound to this visitor. From the NY6 set, only
            // the reset and serial control handlers are used.
            return new List<OptionItemVisitor>()
                       {
                           new NY5.Visitor_Package_Test(this),
                           new NY6.Visitor_Reset(this),
                           new VALRATRA.Visitor_Debounce(this),
                           new VALRATRA.Visitor_OSC(this),
                           new NX1.Visitor_Random(this),
                           new VALRATRA.Visitor_Voice_Output_NY7A(this),
                           new NY6.Visitor_Serial_Control(this),
                           new VALRATRA.Visitor_IR(this),
                           new VALRATRA.Visitor_SPI(this),
                           new IxbeZo.Visitor_RFC(this),
                           new IxbeZo.Visitor_FD(this),
                           new NY5.Visitor_PWMIO(this),
                           new IxbeZo.Visitor_Action(this)
                       };
        }

        /// <summary>
        /// The time base starts at F_0_250 rather than the F_0_125 used by the NY6 visitors. The
        /// scan key interval is 1, as it is for NY4 through NY6.
        /// </summary>
        void Initialize()
        {
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.TimeBaseMode = Core.TimeBaseMode.F_0_250;
        }

    }
}
