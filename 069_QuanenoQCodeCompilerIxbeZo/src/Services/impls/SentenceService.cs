/*
 * Gives read-only access to the program's sentence dictionary. Names are lowercased and trimmed
 * before lookup, so "  Main " finds the key "main". A key stored with capitals or spaces can never
 * be found, and a null name throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// 句子服务
    /// </summary>
    class SentenceService : ISentenceService
    {
        QCodeProgram prog;
        public SentenceService(QCodeProgram prog) {
            this.prog = prog;
        }

        public IEnumerable<QCodeSentence> Sentences => prog.Sentences.Select(o=>o.Value);

        /// <summary>
        /// 句子是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Exists(string name) {
            return prog.Sentences.ContainsKey(name.ToLower().Trim());
        }

        /// <summary>
        /// 获取句子
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public QCodeSentence Get(string name)
        {
            // Returns null for an unknown name instead of throwing, at the cost of a second
            // dictionary lookup.
            if (this.Exists(name))
                return prog.Sentences[name.ToLower().Trim()];
            return null;
        }
    }
}
