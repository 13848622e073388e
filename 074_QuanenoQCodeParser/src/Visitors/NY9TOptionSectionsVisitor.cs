/*
 * Gives the option and I/O pin section visitor its list of NY9T item handlers, each bound to this
 * visitor. Constructing it also resets the service's token table to an empty list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using NY9T = Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T;

namespace Quaneno.QCode.Parser.Visitors
{
    /// <summary>
    /// Option section visitor for the NY9T chip, built from the NY9T handlers.
    /// </summary>
    class NY9TOptionSectionsVisitor : OptionAndIOPinSectionsVisitor
    {
        public NY9TOptionSectionsVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Every new visitor replaces the service's token table with a new empty list.
            Service.TokenTable = new List<string>();
        }

        /// <summary>
        /// Builds a new set of handlers on every call, each given this visitor, in the order
        /// listed.
        /// </summary>
        internal override IList<OptionItemVisitor> CreateVisitor()
        {
            return new List<OptionItemVisitor>()
                       {
                           new NY9T.Visitor_Reset(this),
                           new NY9T.Visitor_TimeBase(this),
                           new NY9T.Visitor_Debounce(this),
                           new NY9T.Visitor_TouchKey(this),
                           new NY9T.Visitor_SerialControl(this),
                           new NY9T.Visitor_InterruptService(this),
                           new NY9T.Visitor_PWMIO(this)
                       };
        }
    }
}
