/*
 * Checks for and fetches the program's tables by name. GetTable indexes the dictionary directly,
 * so a missing name throws and Contains should be called first.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    class TableService : ITableService
    {
        readonly QCodeProgram prog;
        public TableService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public bool Contains(string name)
        {
            return prog.Tables.ContainsKey(name);
        }

        public QCodeTable GetTable(string name)
        {
            return prog.Tables[name];
        }
    }
}
