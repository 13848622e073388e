/*
 * Gives a read-only view of the program's table dictionary, keyed by lowercased name without
 * trimming.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class TableService : ITableService
    {
        QCodeProgram prog;
        public TableService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public QCodeTable Get(string name)
        {
            // There is no existence check here: an unknown name throws KeyNotFoundException, so
            // call IsTableExists first.
            return prog.Tables[name.ToLower()];
        }

        public bool IsTableExists(string name)
        {
            // The only member here that tolerates a null Tables dictionary.
            return prog.Tables!=null && prog.Tables.ContainsKey(name.ToLower());
        }
        public IEnumerable<QCodeTable> Items => prog.Tables.Select(o => o.Value);
    }
}
