/*
 * Gives read-only access to the program's subroutines, keyed by lower-cased, trimmed name, so "
 * Main " and "main" find the same entry. Get returns null for an unknown name because it checks
 * Exists first. Subroutines enumerates the current values lazily.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class SubroutineService : ISubroutineService
    {
        QCodeProgram prog;
        public SubroutineService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public bool Exists(string name)
        {
            return this.prog.Subroutines.ContainsKey(name.ToLower().Trim());
        }

        public QCodeSubroutine Get(string name)
        {
            if (this.Exists(name))
            {
                return this.prog.Subroutines[name.ToLower().Trim()];
            }
            return null;
        }

        public System.Collections.Generic.IEnumerable<Model.Paths.QCodeSubroutine> Subroutines
        {
            get { return prog.Subroutines.Select(o => o.Value); }
        }
    }
}
