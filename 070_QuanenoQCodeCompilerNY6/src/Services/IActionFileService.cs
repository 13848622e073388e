/*
 * Looks up action files by action name. TryGetActionFile returns the file with its label, and
 * TryGetActionEntry also returns the matching entry. ActionFiles pairs each file with a string.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IActionFileService {
        IEnumerable<Tuple<string, QCodeActionFile>> ActionFiles { get; }
        bool HasActionFile { get; }
        bool TryGetActionFile(string actionName, out string label, out QCodeActionFile file);

        bool TryGetActionEntry(string actionName, out string label, out QCodeActionFile file, out QCodeActionEntry entry);
    }
}
