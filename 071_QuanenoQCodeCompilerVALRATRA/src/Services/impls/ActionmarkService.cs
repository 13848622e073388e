/*
 * Read-only access by name to the program's action mark states and to the range of action mark
 * numbers, all read from the program on each call.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class ActionmarkService : IActionmarkService
    {
        private QCodeProgram prog;

        public ActionmarkService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<QCodeActionMarkState> States
        {
            get
            {
                // Evaluated lazily on each enumeration. An entry whose value is not a
                // QCodeActionMarkState comes out as null rather than being skipped.
                return prog.ActionMarkStates.Select(p => p.Value as QCodeActionMarkState);
            }
        }

        public int MaxActionMarkNumber
        {
            get { return this.prog.actionMarkMaxNum; }
        }

        public int MinActionMarkNumber
        {
            get { return this.prog.actionMarkMinNum; }
        }

        #region IActionmarkService Members


        public bool Exists(string name)
        {
            return prog.ActionMarkStates.ContainsKey(name);
        }

        #endregion


        #region IActionmarkService Members


        public QCodeActionMarkState Get(string name)
        {
            // Reads through the indexer, so call Exists first when the name may be absent. A
            // stored value of another type yields null.
            return prog.ActionMarkStates[name] as QCodeActionMarkState;
        }
        #endregion
    }
}
