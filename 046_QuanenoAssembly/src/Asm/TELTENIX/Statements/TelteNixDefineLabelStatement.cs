/*
 * Adapts label definition for TELTENIX. A label defined while the PRAM segment is current becomes
 * a TelteNixLabel created with true as its last argument, and any other label uses the base
 * symbol.
 */
using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.ElfFormat;
using Quaneno.Util;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixDefineLabelStatement : DefineLabelStatement
    {
        public TelteNixDefineLabelStatement(ISrcLoc location, string name) : base(location, name)
        { }

        public TelteNixDefineLabelStatement(ISrcLoc srcLoc, IToken name) : base(srcLoc, name.Text)
        { }

        override protected ISymbol CreateSymbol(string name, IAddress addr, int sectionIndex, IAssemblingContext context)
        {
            var segment_name = SectionName.PRAM.GetDescription();
            // Segment names are compared ignoring case, so PRAM matches in any letter case.
            if(context.BinfileGenerator.GetSegmentName().Equals(segment_name, 
                StringComparison.OrdinalIgnoreCase))
            { return new TelteNixLabel(Location, name, addr, sectionIndex, true); }

            return base.CreateSymbol(name, addr, sectionIndex, context);
        }

        /// <summary>
        /// A redefined label first gets the base handling; the extra check applies only to TELTENIX
        /// symbols that are zero-page.
        /// </summary>
        override protected void ProcessOldSymbol(IAssemblingContext context, ISymbol oldSymbol)
        {
            base.ProcessOldSymbol(context, oldSymbol);
            if (!(oldSymbol is ITelteNixSymbol)) { return; }
            if(!(oldSymbol as ITelteNixSymbol).IsZeroPage()) { return; }

            var segment_name = SectionName.PRAM.GetDescription();
            // Redefining a zero-page symbol while PRAM is current adds no message here. From any
            // other segment, E11106 is reported at both the new and the old definition.
            if (!context.BinfileGenerator.GetSegmentName().Equals(segment_name, 
                StringComparison.OrdinalIgnoreCase))
            {
                context.AddMessage(Location, MessageCode.E11106);
                context.AddMessage(oldSymbol.DefineLocation, MessageCode.E11106);
            }
        }
    }
}
