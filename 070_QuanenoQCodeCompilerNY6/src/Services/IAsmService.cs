/*
 * Name-keyed access to assembly blocks, with Exists, Get and the full list of items.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IAsmService {
        bool Exists(string name);
        QCodeAsm Get(string name);
        IEnumerable<QCodeAsm> Items { get; }
    }
}
