/*
 * Builds one assembler routine that holds the code of every referenced sentence. When the sentence
 * service has no sentences, nothing is added and Routines stays empty. Otherwise a single
 * collection starts with a "Sentences" block comment. For each sentence with RefCount above zero
 * it then gets a label, a start command, each step's generated code and an end command that names
 * the label.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors {
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Instantiated via reflection")]
    internal class SentenceCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
        #region INyasmRoutineProvider Members

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return this.routines; }
        }

        #endregion

        public void Collect(IServiceProvider provider) {
            var sentenceService = provider.GetService<ISentenceService>();

            if (!sentenceService.Sentences.Any())
                return;

            this.collectSentences(sentenceService.Sentences, provider);
        }

        private void collectSentences(IEnumerable<QCodeSentence> sentences,IServiceProvider provider)
        {
            INyasmCodeCollection current = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Sentences"))
                .AddCode(NyasmEndBlockComment.Instance);

            // Sentences with RefCount 0 get no code; if every sentence is unreferenced, the
            // routine holds only the header comment.
            foreach (var sentence in sentences.Where(s => s.RefCount > 0))
            {
                string sentenceName = RenderFormat.FormatSentenceLabel(sentence.Name);
                current.
                    AddCode(new NyasmLabel(sentenceName)).
                    AddCode(new NyasmCommand("M_STC_Start",
                        1.AsExpression()));

                // Steps are emitted in StepsImpl order between M_STC_Start and M_STC_End, and each
                // step generates its own code using the same provider.
                foreach (Step step in sentence.StepsImpl)
                {
                    current.AddCode(step.codegenForSentence(provider));
                }
                current.AddCode(new NyasmCommand("M_STC_End", 
                    sentenceName.AsExpression(),
                    "NA".AsExpression())).
                    AddCode(NyasmLineSeparator.Instance);

            }
            // The collection is added once, after all sentences, so each Collect call contributes
            // exactly one routine.
            this.routines.
                Add(current);
        }
    }
}
