/*
 * Defines one struct member as a constant symbol whose value is its byte offset within the struct.
 * The member reports its Length so the enclosing struct can move to the next offset.
 */
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.ElfFormat;
using Quaneno.Util;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    sealed class StructItemStatement : AbstractStructStatement
    {
        /// <summary>
        /// Null until ProcessStruct runs. The enclosing struct reads it through GetSymbol to fill
        /// its member table.
        /// </summary>
        private StructItemSymbol? _symbol;

        public StructItemStatement(ISrcLoc location, string name, int length) : base(location)
        {
            Name   = name;
            Length = length;
        }

        public StructItemStatement(ISrcLoc srcLoc, IToken name, int length) : base(srcLoc)
        {
            Name = name.Text;
            Length = length;
        }

        public int Length { set; get; }
        public string Name{ set; get; }
        
        public override string GetName()
        { return Name; }

        public override IStructSymbol? GetSymbol()
        { return _symbol; }

        /// <summary>
        /// Returns the member's Length, not its offset. Example: at offset 4 with Length 2, the
        /// symbol gets the value 4 and the next member starts at 6.
        /// </summary>
        public override int ProcessStruct(StateStack stack, IAssemblingContext context, int offset)
        {
            var length = Length;
            context.ListingWriter.Write(Location);
            _symbol = DefineConstSymbol(context, Name, offset);
            return Length;
        }
        
        /// <summary>
        /// If the name is already known, E11004 is reported at both the new and the old definition.
        /// The new symbol is still created, added to the symbol service and exported as an absolute
        /// symbol.
        /// </summary>
        StructItemSymbol? DefineConstSymbol(IAssemblingContext context, string name, int value)
        {
            var symbols = context.ServiceProvider!.GetService<ISymbolService>();
            ISymbol symbol;
            if (symbols.TryLookupSymbol(
                context.ServiceProvider!,
                name,
                out symbol))
            {
                context.AddMessage(Location, MessageCode.E11004, name);
                context.AddMessage(symbol.DefineLocation, MessageCode.E11004, name);
            }
            var structSymbol = new StructItemSymbol(Location, name, value);
            symbols.AddSymbol(Location, structSymbol);
            context.BinfileGenerator.AddAbsSymbol(structSymbol.Name, value);
            return structSymbol;
        }
    }
}
