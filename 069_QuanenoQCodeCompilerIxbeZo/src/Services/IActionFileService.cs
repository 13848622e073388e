/*
 * Gives access to action files by action name. It lists them with their labels, reports whether
 * any exist, and tries to fetch a file, or a file and its entry.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IActionFileService
    {
        IEnumerable<Tuple<string, QCodeActionFile>> ActionFiles { get; }
        bool HasActionFile { get; }
        bool TryGetActionFile(string actionName, out string label, out QCodeActionFile file);
        bool TryGetActionEntry(string actionName, out string label, out QCodeActionFile file, out QCodeActionEntry entry);
    }
}
