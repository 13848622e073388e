/*
 * Read-only access to the program's macros: a name test, lookup by name and a list of every macro.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Paths;

    internal class MacroService : IMacroService
    {
        #region Fields

        private QCodeProgram prog;

        #endregion Fields

        #region Constructors

        public MacroService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        #endregion Constructors

        #region Methods

        public bool Contains(string name)
        {
            return prog.Macros.ContainsKey(name);
        }

        public QCodeMacro GetMacro(string name)
        {
            // Unlike LabelService.GetLabel, there is no presence check here. Callers that cannot
            // be sure of a name call Contains first.
            return prog.Macros[name];
        }

        #endregion Methods

        #region Properties

        public IEnumerable<QCodeMacro> Items
        {
            get
            {
                // Select is deferred, so each enumeration reads the current dictionary rather than
                // a snapshot.
                return prog.Macros.Select(kvp => kvp.Value);
            }
        }

        #endregion Properties
    }
}
