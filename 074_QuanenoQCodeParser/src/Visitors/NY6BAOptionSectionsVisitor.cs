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
    /// <summary>
    /// Option section visitor for the NY6BA chip, built from NY6 handlers plus some borrowed from
    /// the NY5, IxbeZo, VALRATRA and NX1 sets.
    /// </summary>
    class NY6BAOptionSectionsVisitor:OptionAndIOPinSectionsVisitor
    {
        public NY6BAOptionSectionsVisitor(QCodeCodeVisitor visito)
            : base(visito)
        {
            Initialize();
            // Assigns a new token list to the service from the base class. This only works if the
            // base constructor has already created that service.
            Service.TokenTable = new List<string>() 
                                             {"LVD_Selection",
"Melody_DynamicChannel",
"Melody_MaxSingleNote",
"Melody_OKON_BgNote",
"Melody_RapidOff",
"Melody_RapidOffLevel",
"Melody_RapidOffTime",
"SleepTime"
                                             };
        }

        /// <summary>
        /// Uses the VALRATRA debounce handler rather than an NY6 one. LVD and comparator handlers are
        /// listed here but not for NY6AA.
        /// </summary>
        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            return new List<OptionItemVisitor>()
                       {
                           new NY5.Visitor_Package_Test(this),
                           new NY6.Visitor_Reset(this),
                           new NY6.Visitor_OSC(this),
                           new VALRATRA.Visitor_Debounce(this),
                           new NX1.Visitor_Random(this),
                           new NY6.Visitor_Voice_Output(this),
                           new NY6.Visitor_Serial_Control(this),
                           new NY6.Visitor_IR(this),
                           new IxbeZo.Visitor_RFC(this),
                           new NY6.Visitor_SPI(this),
                           new IxbeZo.Visitor_FD(this),
                           new NY5.Visitor_PWMIO(this), 
                           new IxbeZo.Visitor_Action(this), 
                           new NY6.Visitor_LVD(this),
                           new NY6.Visitor_Comparator(this)

                       };
        }

        void Initialize()
        {
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.TimeBaseMode = Core.TimeBaseMode.F_0_125;
            // This chip sets a default SPI trigger level for serial control. The other NY6 and VALRATRA
            // visitors do not set one.
            ParseInfo.SerialControl.SpiTrigger = Core.VoltageLevel.Low;
        }
    }
}
