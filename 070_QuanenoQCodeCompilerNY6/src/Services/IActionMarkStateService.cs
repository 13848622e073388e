/*
 * Name-keyed lookup of action mark states: Exists, Get, and an enumeration of all states.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IActionMarkStateService {
        bool Exists(string name);
        IQCodeMarkState Get(string name);
        IEnumerable<IQCodeMarkState> States { get; }
    }
}
