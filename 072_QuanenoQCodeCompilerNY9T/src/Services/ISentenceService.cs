/*
 * Declares existence checks, retrieval by name and enumeration of all sentences.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ISentenceService
    {
        bool Contains(string name);

        QCodeSentence GetSentence(string name);

        IEnumerable<QCodeSentence> Items { get; }
    }
}
