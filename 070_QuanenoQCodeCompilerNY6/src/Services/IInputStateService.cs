/*
 * Name-keyed lookup of input states, offering Exists, Get and an enumeration of every state.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IInputStateService {
        bool Exists(string name);
        IQCodeInputState Get(string name);
        IEnumerable<IQCodeInputState> States { get; }
    }
}
