/*
 * Looks up QCodeTable entries by name, checks existence with IsTableExists, and enumerates all
 * tables.
 */
using Quaneno.QCode.Compiler.Model;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ITableService
    {
        bool IsTableExists(string name);
        QCodeTable Get(string name);

        IEnumerable<QCodeTable> Items { get; }
    }
}
