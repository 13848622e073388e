/*
 * Checks that the body named in the statement is the one configured for the build. An unknown name
 * reports E00140. A known body whose Id differs from Config.IcBody reports E00141 with the
 * configured value. A match does nothing and writes no listing line.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class SetcpuStatement: AbstractStatement
    {
        string text;

        public SetcpuStatement(ParsingLocation srcLoc, string text) : base (srcLoc)
        {
            this.text = text;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var body = MaskRomManager.GetBody(text);
            if(body == null)
            {
                context.AddMessage(Location, MessageCode.E00140, new string[]{});
                return;
            }
            if(context.Config.IcBody != body.Id)
            {
                context.AddMessage(Location, MessageCode.E00141, context.Config.IcBody.ToString());
                return;
            }
        }
    }
}
