/*
 * Gives access to the program's tables by lower-cased name. Unlike the other lookup services it
 * does not trim the name, and Get indexes the table directly with no existence check. Only
 * IsTableExists tolerates a null Tables collection.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class TableService : ITableService
    {
        QCodeProgram prog;
        public TableService(QCodeProgram prog)
        {
            this.prog = prog;
        }
        #region ITableService Members

        /// <summary>
        /// Callers should check IsTableExists first, because a missing name goes straight to the
        /// indexer.
        /// </summary>
        public QCodeTable Get(string name)
        {
            return prog.Tables[name.ToLower()];
        }

        public bool IsTableExists(string name)
        {
            return (prog.Tables != null && prog.Tables.ContainsKey(name.ToLower()));
        }

        public System.Collections.Generic.IEnumerable<QCodeTable> Tables
        {
            get
            {
                return prog.Tables.Select(kvp => kvp.Value);
            }
        }

        #endregion
    }
}
