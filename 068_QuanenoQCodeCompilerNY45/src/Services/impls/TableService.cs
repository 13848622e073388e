/*
 * Wraps the program's table collection by name: Contains tests membership, GetTable indexes
 * directly, and Items lazily projects every stored table.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class TableService : ITableService
    {
        readonly QCodeProgramOld prog;
        public TableService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public bool Contains(string name)
        {
            return prog.Tables.ContainsKey(name);
        }

        public Quaneno.QCode.Compiler.Model.QCodeTable GetTable(string name)
        {
            // No existence check happens here; pair it with Contains when the name may be missing.
            return prog.Tables[name];
        }

        public IEnumerable<Quaneno.QCode.Compiler.Model.QCodeTable> Items
        {
            get { return prog.Tables.Select(o => o.Value); }
        }
    }
}
