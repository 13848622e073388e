/*
 * Name-keyed lookup of note-on states, typed as the concrete QCodeMarkState rather than the
 * interface.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface INoteOnStateService {
        bool Exists(string name);
        QCodeMarkState Get(string name);
        IEnumerable<QCodeMarkState> States { get; }
    }
}
