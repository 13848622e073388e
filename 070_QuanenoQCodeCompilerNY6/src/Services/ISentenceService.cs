/*
 * Name-keyed lookup of QCodeSentence items, with Exists, Get and the full Sentences sequence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ISentenceService {
        bool Exists(string name);
        QCodeSentence Get(string name);
        IEnumerable<QCodeSentence> Sentences { get; }
    }
}
