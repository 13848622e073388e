using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Plays a named sentence. It marks the sentence as used in its thread context and records the
    /// PLAYS feature for that context.
    /// </summary>
    class StepSystemFunctionPlayS : StepSystemFunction
    {
        public string SentenceName { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var sentences = provider.GetService<ISentenceService>();

            // An undefined sentence is skipped here and reported in validate.
            if (sentences.Contains(SentenceName))
            {
                var sentence = sentences.GetSentence(SentenceName);
                if (IsBg1)
                    sentence.UsedInBg1 = true;
                else if (IsBg2)
                    sentence.UsedInBg2 = true;
                else
                    sentence.UsedInFg = true;
            }

            if (IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYS);
            }
            else if (IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYS);
            }
            else if (FgPath is QCodeSubroutine)
            {
                // A step in a subroutine takes its contexts from where the subroutine is used.
                var subroutine = FgPath as QCodeSubroutine;
                if (subroutine.UsedInBg1)
                    config.Set(ConfigId.BG1_PLAYS);
                if (subroutine.UsedInBg2)
                    config.Set(ConfigId.BG2_PLAYS);
                if (subroutine.UsedInFg)
                    config.Set(ConfigId.FG_PLAYS);
            }
            else
            {
                config.Set(ConfigId.FG_PLAYS);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (!provider.GetService<ISentenceService>().Contains(SentenceName))
            {
                ec.Add(Location, QCodeErrorId.SentenceIsNotDefined, SentenceName);
            }
        }

        /// <summary>
        /// The reference count is raised only for defined sentences.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            var sentences = provider.GetService<ISentenceService>();
            if (sentences.Contains(SentenceName))
            {
                sentences.GetSentence(SentenceName).RefCount++;
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.PlayS, FBG, CodegenHelper.AsExpression(RenderFormat.FormatSentenceLabel(SentenceName)));
        }
    }
}
