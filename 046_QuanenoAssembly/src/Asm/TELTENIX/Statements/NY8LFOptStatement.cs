/*
 * Stores an option token and a value token. Process has an empty body, so this statement writes no
 * listing line, raises no message and produces no output.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class NY8LFOptStatement : AbstractStatement
    {
        private readonly IdToken option;
        private readonly IdToken value;

        public NY8LFOptStatement(ISrcLoc location, IdToken option, IdToken value) : base(location)
        {
            this.value = value;
            this.option = option;
        }

        public override void Process(StateStack stack, IAssemblingContext context) { }
    }
}
