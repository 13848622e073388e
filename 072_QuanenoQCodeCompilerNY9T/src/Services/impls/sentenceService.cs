/*
 * Gives name lookup and enumeration over the program's sentence table. GetSentence uses the
 * indexer and throws KeyNotFoundException for an absent name, so callers check Contains first.
 * Items is a live view of the dictionary values.
 */
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class SentenceService : ISentenceService
    {
        private QCodeProgram prog;

        public SentenceService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public bool Contains(string name)
        {
            return this.prog.Sentences.ContainsKey(name);
        }

        public QCodeSentence GetSentence(string name)
        {
            return this.prog.Sentences[name];
        }

        public IEnumerable<QCodeSentence> Items
        {
            get { return this.prog.Sentences.Values; }
        }
    }
}
