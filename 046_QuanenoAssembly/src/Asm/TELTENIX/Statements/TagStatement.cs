/*
 * Reserves space the size of a named struct at the current position. The tag name is resolved
 * through the symbol service, and the struct's Size is passed to the instruction processor's
 * AddRes.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Service;
using System.Runtime.CompilerServices;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TagStatement : AbstractStatement
    {
        public TagStatement(ISrcLoc location, string tagName) : base(location)
        {
            TagName = tagName;
        }

        public TagStatement(ISrcLoc srcLoc, IToken tagName) : base(srcLoc)
        {
            TagName = tagName.Text;
        }

        public string TagName{ set; get; }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var symbolService = context.ServiceProvider!.GetService<ISymbolService>();
            context.ListingWriter.Write(Location);
            // Inside a macro definition the statement is only recorded; it reserves space each
            // time the macro is expanded.
            if (stack.IsCurrentlyInMacroDefine)
            {
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            // When the stack does not allow statements to be processed, nothing is reserved,
            // although the listing line has already been written.
            if (!stack.CanProcessStatement)
            {
                return;
            }
  
            // A missing name or a non-struct symbol reports E11007 and reserves nothing.
            if (!symbolService.TryLookupSymbol(context.ServiceProvider!, TagName, out ISymbol symbol))
            {
                context.AddMessage(Location, MessageCode.E11007, TagName);
                return;
            }
            if (symbol is not StructSymbol structType)
            {
                context.AddMessage(Location, MessageCode.E11007, TagName);
                return;
            }
            var length = structType.Size;
            // Example: for a struct of Size 4, AddRes receives 4 as its length and 0 as its last
            // argument.
            context.InstructionProcessor.AddRes(Location, length, 0);
        }
    }
}
