/*
 * Name-keyed lookup of output states, offering Exists, Get and an enumeration of every state.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IOutputStateService {
        bool Exists(string name);
        IQCodeOutputState Get(string name);
        IEnumerable<IQCodeOutputState> States { get; }
    }
}
