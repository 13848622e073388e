/*
 * Looks up sentences by name, with a name test, and enumerates every sentence.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ISentenceService
    {
        bool Contains( string name );
        QCodeSentence GetSentence( string name );
        IEnumerable<QCodeSentence> Sentences { get; }
    }
}
