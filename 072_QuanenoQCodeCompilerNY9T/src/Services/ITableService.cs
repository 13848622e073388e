/*
 * Declares name-keyed table checks and retrieval, reference counting by name, and enumeration of
 * all tables.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ITableService
    {
        void AddRefCount(string name);

        bool Contains(string name);

        NY9TQCodeTable GetTable(string name);

        IEnumerable<NY9TQCodeTable> Tables { get; }

    }
}
