/*
 * Gives a read-only view of the program's subroutine dictionary, with the same lowercase-and-trim
 * lookup as sentences. "Sub1 " finds "sub1", keys stored otherwise are unreachable, and Get
 * returns null for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class SubroutineService : ISubroutineService
    {
        QCodeProgram prog;
        public SubroutineService(QCodeProgram prog) {
            this.prog = prog;
        }
        public bool Exists(string name)
        {
            return prog.Subroutines.ContainsKey(name.ToLower().Trim());
        }

        public QCodeSubroutine Get(string name)
        {
            if (this.Exists(name))
                return prog.Subroutines[name.ToLower().Trim()];
            return null;
        }
        public IEnumerable<QCodeSubroutine> Subroutines => prog.Subroutines.Select(o=>o.Value);
    }
}
