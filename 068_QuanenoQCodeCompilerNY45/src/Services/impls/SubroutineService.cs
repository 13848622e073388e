/*
 * Gives name-based access to the program's subroutine table: a membership check, a direct lookup
 * and a sequence of all subroutines.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class SubroutineService : ISubroutineService
    {
        QCodeProgramOld prog;
        public SubroutineService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.Subroutines.ContainsKey(name);
        }

        public QCodeSubroutine GetSubroutine(string name)
        {
            // Indexes without checking, so callers test Contains first for names that may be
            // absent.
            return prog.Subroutines[name];
        }

        public IEnumerable<QCodeSubroutine> Items
        {
            // The values are projected lazily, so the sequence reflects the table as it is at
            // enumeration time.
            get { return prog.Subroutines.Select(o => o.Value); }
        }
    }
}
