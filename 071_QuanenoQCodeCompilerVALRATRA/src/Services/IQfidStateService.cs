/*
 * Enumerates QFID states as IQCodeQfidState items.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IQfidStateService
    {
        IEnumerable<IQCodeQfidState> States { get; }
    }
}
