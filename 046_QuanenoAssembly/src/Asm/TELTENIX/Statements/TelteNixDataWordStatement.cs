/*
 * Holds two data directives. The word statement reuses the shared data-word statement with the
 * directive text ".word". The double-word statement stores its expressions as an array and hands
 * them to the instruction processor's AddDWords, which returns the listing data.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixDataWordStatement : DataWordStatement
    {
        public TelteNixDataWordStatement(ISrcLoc location, IExpression expr) : base(location, expr)
        {
        }

        public TelteNixDataWordStatement(ISrcLoc location, IList<IExpression> expressions) : base(location, expressions)
        {
        }

        public TelteNixDataWordStatement(ISrcLoc srcLoc, ExprListNode expressions)
            : base(srcLoc, expressions)
        {
        }
        protected override string GetCommandString()
        {
            return ".word";
        }
    }


    /// <summary>
    /// TELTENIX dword
    /// </summary>
    class TelteNixDataDWordStatement : AbstractStatement
    {
        public TelteNixDataDWordStatement(ISrcLoc srcLoc, ExprListNode expressions)
            : base(srcLoc)
        {
            Exprs = expressions.ExprList.ToArray();
        }

        public IExpression[] Exprs { get; set; }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            // Inside a macro definition the line is listed and the statement is kept for replay,
            // without emitting any data.
            if (stack.IsCurrentlyInMacroDefine)
            {
                context.ListingWriter.Write(Location);
                stack.CurrentMacroDefineState.Macro.AddStatement(this);
                return;
            }

            if (!stack.CanProcessStatement)
            {
                return;
            }

            // The address is read before AddDWords, so the listing line shows where the first
            // double word starts.
            IAddress currentPc = context.GetCurrentPc();
            // The cast requires the active instruction processor to implement
            // INY8LInstructionProcessor; otherwise it throws InvalidCastException.
            INY8LInstructionProcessor nch = (INY8LInstructionProcessor)context.InstructionProcessor;

            var listingData = nch.AddDWords(Location, Exprs);
            // A null result means there is nothing to list, so no listing line is written.
            if (listingData == null)
            {
                return;
            }

            context.ListingWriter.Write(currentPc, Location, listingData);
        }

        private string GetCommandString()
        {
            return ".word";
        }      
    }
}
