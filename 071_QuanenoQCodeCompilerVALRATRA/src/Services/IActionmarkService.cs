/*
 * Looks up action mark states by name, enumerates all of them, and reports the highest and lowest
 * action mark numbers.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IActionmarkService
    {
        bool Exists(string name);
        QCodeActionMarkState Get(string name);
        IEnumerable<QCodeActionMarkState> States { get; }
        int MaxActionMarkNumber { get; }
        int MinActionMarkNumber { get; }
    }
}
