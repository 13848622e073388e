/*
 * Sets up option-section parsing for the NY6AA chip. The constructor sets scan-key and time-base
 * defaults, swaps in a new CodeVariableAssignStmtService and gives it eight token names.
 * CreateVisitor returns NY6 handlers for reset, OSC, serial control and IR, plus the
 * NY6AA-specific voice output handler. The remaining handlers are shared ones from the NY5,
 * VALRATRA, NX1 and IxbeZo sets.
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
    class NY6AAOptionSectionsVisitor:OptionAndIOPinSectionsVisitor
    {
        public NY6AAOptionSectionsVisitor(QCodeCodeVisitor visito)
            : base(visito)
        {
            Initialize();
            // Service is replaced after Initialize, so the new object receives the token list
            // below. That list has LVD_Debounce where the NY6BA visitor lists LVD_Selection.
            Service=new CodeVariableAssignStmtService();
            Service.TokenTable = new List<string>() 
                                             {"LVD_Debounce",
"Melody_DynamicChannel",
"Melody_MaxSingleNote",
"Melody_OKON_BgNote",
"Melody_RapidOff",
"Melody_RapidOffLevel",
"Melody_RapidOffTime",
"SleepTime"
                                             };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            // Unlike the NY6BA list, this one has no SPI, LVD or comparator handler.
            return new List<OptionItemVisitor>()
                       {
                           new NY5.Visitor_Package_Test(this),
                           new NY6.Visitor_Reset(this),
                           new NY6.Visitor_OSC(this),
                           new VALRATRA.Visitor_Debounce(this),
                           new NX1.Visitor_Random(this),
                           new NY6.Visitor_Voice_Output_NY6AA(this),
                           new NY6.Visitor_Serial_Control(this),
                           new NY6.Visitor_IR(this),   
                           new IxbeZo.Visitor_RFC(this),
                           new IxbeZo.Visitor_FD(this),
                           new NY5.Visitor_PWMIO(this),
                           new IxbeZo.Visitor_Action(this)
                       };
        }

        /// <summary>
        /// The F_0_125 time base is also what NY6BA uses, while NY7A starts with F_0_250.
        /// </summary>
        void Initialize()
        {
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.TimeBaseMode = Core.TimeBaseMode.F_0_125;
        }
    }
}
