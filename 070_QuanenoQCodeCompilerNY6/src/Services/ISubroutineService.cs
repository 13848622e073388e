/*
 * Name-keyed lookup of QCodeSubroutine items, with Exists, Get and the full Subroutines sequence
 * for iteration.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ISubroutineService {
        bool Exists(string name);
        QCodeSubroutine Get(string name);
        IEnumerable<QCodeSubroutine> Subroutines { get; }
    }
}
