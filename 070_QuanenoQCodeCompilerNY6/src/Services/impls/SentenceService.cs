/*
 * Gives read-only access to the program's sentences, keyed by lower-cased, trimmed name. Get
 * checks Exists first, so an unknown name returns null instead of reaching the indexer. Sentences
 * is a deferred query over the table's values.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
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


        public bool Exists(string name)
        {
            return this.prog.Sentences.ContainsKey(name.ToLower().Trim());
        }

        public QCodeSentence Get(string name)
        {
            if (this.Exists(name))
            {
                return this.prog.Sentences[name.ToLower().Trim()];
            }
            return null;
        }
    }
}
