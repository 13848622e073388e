/*
 * Declares a struct member whose type is another, already defined struct, found by TagName. The
 * member becomes a StructInstanceSymbol at the current offset and keeps that struct as its
 * prototype. It reports the prototype's Size, so the enclosing struct moves past the whole
 * embedded struct.
 */
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.ElfFormat;
using Quaneno.Util;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    sealed class StructTagItemStatement : AbstractStructStatement
    {
        /// <summary>
        /// Set only when ProcessStruct succeeds. The enclosing struct records it under Name.
        /// </summary>
        private StructInstanceSymbol? _symbol;

        public StructTagItemStatement(ISrcLoc location, string name, string tagName) : base(location)
        {
            Name    = name;
            TagName = tagName;
        }

        public StructTagItemStatement(ISrcLoc srcLoc, IToken name, IToken tagName) : base(srcLoc)
        {
            Name = name.Text;
            TagName = tagName.Text;
        }

        public string Name{ set; get; }
        public string TagName { set; get; }

        
        public override string GetName()
        { return Name; }

        public override IStructSymbol? GetSymbol()
        { return _symbol; }

        public override int ProcessStruct(StateStack stack, IAssemblingContext context, int offset)
        {
            var symbolService = context.ServiceProvider!.GetService<ISymbolService>();
            context.ListingWriter.Write(Location);
  
            // A missing tag and a tag naming something other than a struct both report E11007. In
            // either case the member takes 0 bytes and no symbol is set.
            if (!symbolService.TryLookupSymbol(context.ServiceProvider!, TagName, out ISymbol symbol))
            {
                context.AddMessage(Location, MessageCode.E11007, TagName);
                return 0;
            }
            if (symbol is not StructSymbol structType)
            {
                context.AddMessage(Location, MessageCode.E11007, TagName);
                return 0;
            }
            _symbol = DefineSymbol(context, Name, offset, structType);
            // Example: a tag struct of Size 3 placed at offset 2 gives a symbol with value 2, and
            // the next member starts at 5.
            return structType.Size;
        }

        /// <summary>
        /// A duplicate name reports E11004 at both sites. The new instance is still added and
        /// exported with its offset as an absolute value.
        /// </summary>
        StructInstanceSymbol? DefineSymbol(IAssemblingContext context, string name, int value, StructSymbol prototype)
        {
            var symbols = context.ServiceProvider!.GetService<ISymbolService>();
            if (symbols.TryLookupSymbol(
                context.ServiceProvider!,
                name,
                out ISymbol symbol))
            {
                context.AddMessage(Location, MessageCode.E11004, name);
                context.AddMessage(symbol.DefineLocation, MessageCode.E11004, name);
            }
            var structInstance = new StructInstanceSymbol(Location, name, value, prototype);
            symbols.AddSymbol(Location, structInstance);
            context.BinfileGenerator.AddAbsSymbol(structInstance.Name, value);
            return structInstance;
        }
    }
}
