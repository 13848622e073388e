/*
 * Plays a named sentence by inlining that sentence's own steps into the generated code.
 * collectInformation flags the sentence as used from background 1, background 2 or foreground,
 * according to this step's context. calcRefCount adds a reference to the sentence, and validate
 * reports SentenceNotFound for an unknown name; the other two phases silently skip an unknown
 * name. Codegen emits a comment naming the sentence, then each of its steps between begin and end
 * group markers. The step is rejected in timer, RTC and external interrupt paths and reports
 * NY4plus support.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepSystemFunctionPlayS : StepSystemFunction, INY4plusStep
    {
        private string sentenceName;

        public StepSystemFunctionPlayS()
        {
        }

        public string SentenceName
        {
            get { return sentenceName; }
            set { sentenceName = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfigService>();
            var sentenceService = provider.GetService<ISentenceService>();
            // A missing sentence is ignored here; validate is where it turns into an error.
            if (sentenceService.Exists(sentenceName))
            {
                var sentence = sentenceService.Get(sentenceName);
                // Flags are only ever set, never cleared, so a sentence played from several
                // contexts keeps all of them.
                if (IsBg1) sentence.UsedInBg1 = true;
                if (IsBg2) sentence.UsedInBg2 = true;
                if (IsFg) sentence.UsedInFg = true;
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var sentenceService = provider.GetService<ISentenceService>();
            if (sentenceService.Exists(sentenceName) == false)
            {
                errors.Add( Location, QCodeErrorId.SentenceNotFound,  sentenceName );
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            var service = provider.GetService<ISentenceService>();
            if (service.Exists(sentenceName))
            {
                service.Get(sentenceName).AddRefCount(provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike the earlier phases, no Exists check guards this Get.
            var sentence = provider.GetService<ISentenceService>().Get(SentenceName);
            var nyasms = new NyasmCodeCollection()
                .AddCode(new NyasmComment("Sentence " + sentence.Name))
                .AddCode(NyasmBeginGroupCode.Instance);

            foreach (var step in sentence.StepsImpl)
            {
                // Each inlined step takes this step's ParentPath before its codegen runs. The
                // steps belong to the sentence, so every PlayS of that sentence sets them again
                // for its own path.
                step.ParentPath = ParentPath;
                nyasms.AddCode(step.codegen(provider));
            }

            nyasms.AddCode(NyasmEndGroupCode.Instance);
            return nyasms;
        }

        protected override System.Collections.Generic.IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }
    }
}
