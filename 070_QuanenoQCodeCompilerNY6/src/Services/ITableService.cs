/*
 * Name-keyed lookup of QCodeTable items, with IsTableExists, Get and the full Tables sequence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ITableService {
        bool IsTableExists(string name);
        QCodeTable Get(string name);
        IEnumerable<QCodeTable> Tables { get; }
    }
}
