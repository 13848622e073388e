/*
 * Sets up option-section parsing for the NY5 chip. The constructor sets scan-key defaults in
 * ParseInfo, then places four token names on the inherited Service. CreateVisitor returns NY5
 * handlers, except random from NX1 and action from IxbeZo. The list is close to NY4's: NY4 uses
 * its own reset, voice output and IR handlers, and has LVD where NY5 has OSC.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NX1 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1;
using NY5 = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5;
using IxbeZo = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo;

namespace Quaneno.QCode.Parser.Visitors
{
    class NY5OptionSectionsVisitor : OptionAndIOPinSectionsVisitor
    {
        public NY5OptionSectionsVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Initialize runs first, and it only writes values into ParseInfo.
            Initialize();
            // Token names are matched exactly as written. This list has "Code_Optimzie", while
            // IxbeZo lists "Code_Optimize", so the two chips accept different spellings.
            Service.TokenTable = new List<string>
                                     {
                                         "Code_Optimzie", "Melody_RapidOff", "Melody_RapidOffLevel",
                                         "Melody_RapidOffTime"
                                     };
        }

        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            // Each call builds new handler instances bound to this visitor.
            return new List<OptionItemVisitor>()
                       {
                           new NY5.Visitor_Package_Test(this),
                           new NY5.Visitor_Reset(this),
                           new NY5.Visitor_OSC(this), 
                           new NY5.Visitor_Debounce(this),
                           new NY5.Visitor_Voice_Output(this),
                           new NX1.Visitor_Random(this), 
                           new NY5.Visitor_Serial_Control(this),
                           new NY5.Visitor_IR(this), 
                           new NY5.Visitor_FD(this), 
                           new NY5.Visitor_InterruptService(this), 
                           new NY5.Visitor_PWMIO(this),
                           new IxbeZo.Visitor_Action(this)
                        };
        }

        /// <summary>
        /// These are the same starting scan-key values as NY4: interval 1 and setup time 512.
        /// </summary>
        void Initialize()
        {
            ParseInfo.Options.ScanKeyInterval = 1;
            ParseInfo.Options.ScanKeySetupTime = 512;


        }
    }
}
