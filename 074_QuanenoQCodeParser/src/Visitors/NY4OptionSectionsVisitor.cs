/*
 * Sets up option-section parsing for the NY4 chip. The constructor sets scan-key defaults and
 * gives the inherited Service an empty token table. CreateVisitor supplies option handlers that
 * mix NY4 versions for reset, voice output, LVD and IR with handlers from the NY5, NX1 and IxbeZo
 * sets.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NX1 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using NY4 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY4;
using NY5 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5;
using IxbeZo = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo;

namespace Quaneno.QCode.Parser.Visitors
{
    class NY4OptionSectionsVisitor:OptionAndIOPinSectionsVisitor
    {
        public NY4OptionSectionsVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Initialize();
            // The empty list registers no extra option token names. Every other chip visitor here
            // lists at least four.
            Service.TokenTable = new List<string>
                                     {
                                     };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            return new List<OptionItemVisitor>()
                       {
                           new NY5.Visitor_Package_Test(this),
                           new NY4.Visitor_Reset(this),
                           new NY5.Visitor_Debounce(this),
                           new NY4.Visitor_Voice_Output(this),
                           new NX1.Visitor_Random(this),
                           new NY4.Visitor_LVD(this),
                           new NY5.Visitor_Serial_Control(this),
                           new NY4.Visitor_IR(this),
                           new NY5.Visitor_FD(this),
                           new NY5.Visitor_InterruptService(this),
                           new NY5.Visitor_PWMIO(this),
                           new IxbeZo.Visitor_Action(this)
                       };
        }
        /// <summary>
        /// The scan key interval starts at 1 and the setup time at 512, the same starting values as
        /// NY5.
        /// </summary>
        void Initialize()
        {
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.ScanKeySetupTime = 512;
        }


    }
}
