/*
 * Gives read-only access to the program's sentences as a lazy sequence of values, a key check and
 * a direct lookup. GetSentence uses the dictionary indexer, so a missing name throws rather than
 * returning null, and callers check Contains first.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using System.Collections.Generic;
    using System.Linq;

    class SentenceService : ISentenceService
    {
        QCodeProgram prog;
        public SentenceService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public IEnumerable<QCodeSentence> Sentences
        {
            get { return prog.Sentences.Select(o => o.Value); }
        }

        public bool Contains(string name)
        {
            return prog.Sentences.ContainsKey(name);
        }

        public QCodeSentence GetSentence(string name)
        {
            return prog.Sentences[name];
        }
    }
}
