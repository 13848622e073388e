/*
 * Sets up option-section parsing for the IxbeZo chip. The constructor first writes clock and I2C
 * defaults into ParseInfo, then gives the inherited Service the option token names this chip
 * accepts. CreateVisitor supplies the option handlers: twelve come from the IxbeZo set, debounce
 * comes from VALRATRA and random comes from NX1.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NX1 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using IxbeZo = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo;
using VALRATRA = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.VALRATRA;


namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Option section visitor for the IxbeZo chip. It has no Package_Test handler, unlike the NY4,
    /// NY5, NY6 and VALRATRA visitors.
    /// </summary>
    class IxbeZoOptionSectionsVisitor : OptionAndIOPinSectionsVisitor
    {
        public IxbeZoOptionSectionsVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Initialize runs inside the constructor, so the clock and I2C defaults are in place
            // as soon as the visitor exists.
            Initialize();
            // Sets the token list on the existing Service. The NX1EF and NY6AA visitors first
            // create a new Service instead.
            Service.TokenTable = new List<string>
                                     {
                                         "Code_Optimize", "Melody_MaxSingleNote", "Melody_OKON_BgNote",
                                         "Melody_RapidOff", "Melody_RapidOffLevel",
                                         "Melody_RapidOffTime", "NY5_Compatible", "RampDownDelay"
                                     };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            // Each call builds a new list and new handler objects, each one bound to this visitor.
            return new List<OptionItemVisitor>()
                       {

                           new IxbeZo.Visitor_Reset(this),
                           new IxbeZo.Visitor_OSC(this), 
                           new VALRATRA.Visitor_Debounce(this),
                           new NX1.Visitor_Random(this),
                           new IxbeZo.Visitor_Voice_Output(this),
                           new IxbeZo.Visitor_LVD(this),
                           new IxbeZo.Visitor_Serial_Control(this),
                           new IxbeZo.Visitor_IR(this),
                           new IxbeZo.Visitor_RFC(this),
                           new IxbeZo.Visitor_UART(this),
                           new IxbeZo.Visitor_I2C(this),
                           new IxbeZo.Visitor_FD(this),
                           new IxbeZo.Visitor_PWMIO(this),
                           new IxbeZo.Visitor_Action(this)
                        };
        }

        /// <summary>
        /// These are starting values only: a 2 MHz clock, with I2C disabled and set to master mode.
        /// </summary>
        void Initialize()
        {
            ParseInfo.Options.OSC.Clock = Core.ClockMode.C_2MHz;
            ParseInfo.Options.I2C.Enable = false;
            ParseInfo.Options.I2C.Mode = Core.Project.I2CMode.Master;
        }

    }
}
