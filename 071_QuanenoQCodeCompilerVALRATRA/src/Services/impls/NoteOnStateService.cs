/*
 * Exposes the program's note-on states as a lazy sequence of dictionary values that reflects the
 * current contents each time it is enumerated.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
    using Quaneno.QCode.Compiler.Service;

    class NoteOnStateService : INoteOnStateService
    {
        private QCodeProgram prog;

        public NoteOnStateService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public IEnumerable<QCodeMarkState> States
        {
            get { return prog.NoteOnStates.Select(o => o.Value); }
        }
    }
}
