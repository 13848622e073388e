/*
 * Wraps the program's subroutine dictionary with lookup and enumeration. Items is a lazy
 * projection of the dictionary values. GetSubroutine throws KeyNotFoundException for an absent
 * name, so Contains should be checked first.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class SubroutineService : ISubroutineService
    {
        private QCodeProgram prog;

        public SubroutineService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public IEnumerable<QCodeSubroutine> Items
        {
            get { return this.prog.Subroutines.Select(o => o.Value); }
        }

        public bool Contains(string name)
        {
            return this.prog.Subroutines.ContainsKey(name);
        }

        public QCodeSubroutine GetSubroutine(string name)
        {
            return this.prog.Subroutines[name];
        }
    }
}
