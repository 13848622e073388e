/*
 * Gives read-only access to the program's subroutines by name, plus a lazy sequence of all of
 * them. GetSubroutine indexes the dictionary directly, so a missing name throws; Contains is the
 * check to call first. Names pass through unchanged, with no lowercasing.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using System.Collections.Generic;
    using System.Linq;

    class SubroutineService : ISubroutineService
    {
        QCodeProgram prog;
        public SubroutineService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public bool Contains(string name)
        {
            return prog.Subroutines.ContainsKey(name);
        }

        public QCodeSubroutine GetSubroutine(string name)
        {
            return prog.Subroutines[name];
        }

        public IEnumerable<QCodeSubroutine> Subroutines
        {
            get { return prog.Subroutines.Select(o => o.Value); }
        }
    }
}
