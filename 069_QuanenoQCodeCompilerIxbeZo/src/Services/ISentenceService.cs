/*
 * Looks up QCodeSentence entries by name, with an existence test, and enumerates all sentences.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ISentenceService
    {
        bool Exists(string name);
        QCodeSentence Get(string name);

        IEnumerable<QCodeSentence> Sentences { get; }
    }
}
