/*
 * Exposes the sentence table of the shared program object by name. It offers membership tests,
 * direct lookup and enumeration of all sentences, and it counts references by handing the service
 * provider on to the sentence itself.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class SentenceService : ISentenceService
    {
        QCodeProgramOld prog;
        public SentenceService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }
        public void AddRefCount(string name, System.IServiceProvider provider)
        {
            // Unknown names are ignored here, so counting a reference never fails. GetSentence, by
            // contrast, indexes directly and relies on a prior Contains check.
            if (prog.Sentences.ContainsKey(name)) prog.Sentences[name].AddRefCount(provider);
        }
        public bool Contains(string name)
        {
            return prog.Sentences.ContainsKey(name);
        }
        public QCodeSentence GetSentence(string name)
        {
            return prog.Sentences[name];
        }
        public IEnumerable<QCodeSentence> Items
        {
            get { return prog.Sentences.Values; }
        }
    }
}
