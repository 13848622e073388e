/*
 * Gives lookup, enumeration and reference counting over the program's tables.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class TableService : ITableService
    {
        private readonly QCodeProgram prog;
        public TableService(QCodeProgram prog)
        {
            this.prog = prog;
        }
        /// <summary>
        /// Every call adds one to RefCount. Unlike path counting, there is no first-reference rule
        /// and nothing further is walked. An absent name throws from GetTable's indexer before the
        /// null check is reached.
        /// </summary>
        public void AddRefCount(string name)
        {
            NY9TQCodeTable tbl = this.GetTable(name);
            if (tbl != null)
            {
                ++tbl.RefCount;
            }
        }

        public IEnumerable<NY9TQCodeTable> Tables
        {
            get { return this.prog.Tables.Select(kvp => kvp.Value); }
        }

        public bool Contains(string name)
        {
            return this.prog.Tables.ContainsKey(name);
        }

        public NY9TQCodeTable GetTable(string name)
        {
            return this.prog.Tables[name];
        }
    }
}
