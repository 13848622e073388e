/*
 * Adds macros to, and looks them up in, the same prog.Macros dictionary that MacroResolver reads.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.Service;

    class MacroService : IMacroService
    {
        private QCodeProgram prog;

        public MacroService (QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public IEnumerable<QCodeMacro> Items
        {
            get { return prog.Macros.Values; }
        }

        /// <summary>
        /// Keys the macro by Name exactly as given, with no lower-casing as LabelService does.
        /// Dictionary.Add throws on a duplicate name instead of overwriting.
        /// </summary>
        public void Add(QCodeMacro macro)
        {
            prog.Macros.Add(macro.Name, macro);
        }



        /// <summary>
        /// TryGetValue makes an unknown name return null.
        /// </summary>
        public QCodeMacro Get(string name)
        {
            QCodeMacro macro;

            if (prog.Macros.TryGetValue(name, out macro))
                return macro;
            return null;
        }
    }
}
