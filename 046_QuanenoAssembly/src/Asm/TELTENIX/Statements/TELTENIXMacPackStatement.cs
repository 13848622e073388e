/*
 * Stores a macro package name token. Process only forms that name with a .mac suffix in a local
 * ("cpu" gives "cpu.mac") and has no other effect.
 */
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TELTENIXMacPackStatement : AbstractStatement
    {
        private readonly IdToken macro_file_name;

        public TELTENIXMacPackStatement(ISrcLoc location, IdToken macro_file_name) : base(location)
        {
            this.macro_file_name = macro_file_name;
        }

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            var macfile_name = macro_file_name.Text + ".mac";
        }
    }
}
