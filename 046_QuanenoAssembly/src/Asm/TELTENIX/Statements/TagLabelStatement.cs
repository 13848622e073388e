/*
 * Defines a label typed by a struct. When the base label definition asks for a symbol, this
 * creates a StructLabelSymbol that holds the label's address and the struct named by _structName.
 */
using System;

using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.ElfFormat;
using Quaneno.Util;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TagLabelStatement : DefineLabelStatement
    {
        readonly string _labelName;
        readonly string _structName;

        /// <summary>
        /// One empty listing payload is reused for every line this statement writes, so the line
        /// shows the current address with empty data.
        /// </summary>
        NullListingData _nullData = new NullListingData();

        public TagLabelStatement(ISrcLoc location, string labelName, string structName) : base(location, labelName)
        {
            _labelName = labelName;
            _structName = structName;
        }

        protected override ISymbol? CreateSymbol(string name, IAddress addr, int sectionIndex, IAssemblingContext context)
        {
            var symbols = context.ServiceProvider!.GetService<ISymbolService>();
            // An unknown struct name, or a name that is not a struct, reports E11007 and yields no
            // symbol.
            if (!symbols.TryLookupSymbol(context.ServiceProvider!, _structName, out ISymbol symbol))
            {
                context.AddMessage(Location, MessageCode.E11007, _structName);
                return null;
            }
            if (symbol is not StructSymbol structType)
            {
                context.AddMessage(Location, MessageCode.E11007, _structName);
                return null;
            }
            var segment_name = SectionName.PRAM.GetDescription();
            var inRam = false;
            // inRam is true only when the current segment name equals the PRAM section
            // description, ignoring case.
            if (context.BinfileGenerator.GetSegmentName().Equals(segment_name,
                StringComparison.OrdinalIgnoreCase))
            {
                inRam = true;
            }
            return new StructLabelSymbol(Location, name, addr, sectionIndex, structType, inRam);
        }

        override protected void WriteListing(IAssemblingContext context, IAddress currentAddress)
        {
            context.ListingWriter.Write(currentAddress, Location, _nullData);
        }
    }
}
