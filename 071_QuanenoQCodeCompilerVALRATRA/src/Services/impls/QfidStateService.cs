/*
 * Exposes the program's qfid states as a lazy sequence of dictionary values, so each enumeration
 * reflects the dictionary's contents at that moment.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using System.Collections.Generic;
    using System.Linq;

    class QfidStateService : IQfidStateService
    {
        QCodeProgram prog;
        public QfidStateService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public IEnumerable<IQCodeQfidState> States
        {
            get { return prog.QfidStates.Select(o => o.Value); }
        }
    }
}
