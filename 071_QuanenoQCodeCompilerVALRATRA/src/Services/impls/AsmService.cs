/*
 * Gives name-based access to the program's asm entries in prog.Asms and counts references to them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class AsmService : IAsmService
    {
        readonly QCodeProgram prog;

        public AsmService(QCodeProgram prog)
        {
            this.prog = prog;
            
        }

        #region IAsmService Members

        public void AddRefCount(string name)
        {
            // Goes through GetAsm, which reads prog.Asms by indexer, so a name that may be absent
            // should be tested with Contains first. The reference count is raised only for a
            // non-null entry.
            var asm = this.GetAsm(name);
            if(asm != null)
            {
                asm.AddRefCount();
            }
        }

        public bool Contains(string name)
        {
            return this.prog.Asms.ContainsKey(name);
        }

        public QCodeAsm GetAsm(string name)
        {
            return this.prog.Asms[name];
        }

        public IEnumerable<QCodeAsm> Items
        {
            get { return this.prog.Asms.Values; }
        }

        #endregion
    }
}
