/*
 * Gives read access to the program's macro table. Contains tests a name, GetMacro indexes the
 * table directly so an unknown name fails there, and Items exposes every stored macro; call
 * Contains before GetMacro.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class MacroResolver : IMacroService
    {
        QCodeProgramOld prog;

        public MacroResolver(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.Macros.ContainsKey(name);
        }

        public QCodeMacro GetMacro(string name)
        {
            return prog.Macros[name];
        }

        public IEnumerable<QCodeMacro> Items { get { return prog.Macros.Values; } }
    }
} 
