/*
 * Gives read-only access to the program's macros by name.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.Service;

    class MacroResolver : IMacroResolver
    {
        private QCodeProgram prog;

        public MacroResolver(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.Macros.ContainsKey(name);
        }

        /// <summary>
        /// Uses the indexer, so a name that is missing fails the way the Macros indexer does; for a
        /// plain Dictionary that means KeyNotFoundException. Check Contains first.
        /// </summary>
        public QCodeMacro GetMacro(string name)
        {
            return prog.Macros[name];
        }

        public IEnumerable<QCodeMacro> Macros
        {
            // A lazy projection that reflects whatever is in the dictionary when it is enumerated.
            get { return prog.Macros.Select(o=>o.Value); }
        }
    }
}
