/*
 * Enumerates note-on states, typed as the concrete QCodeMarkState rather than the IQCodeMarkState
 * interface.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface INoteOnStateService
    {
        IEnumerable<QCodeMarkState> States { get; }
    }
}
