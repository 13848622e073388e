/*
 * Plays a named sentence. collectInformation marks the sentence with the contexts it runs in
 * (background 1, background 2 or foreground) and sets the matching PLAYS configuration flags. For
 * a step inside a subroutine, both come from the subroutine's own usage flags. validate reports an
 * undefined sentence, calcRefCount counts a reference only for a defined one, and codegen emits
 * M_QCI_PlayS with FBG and the sentence's label.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionPlayS : StepSystemFunction
    {
        /// <summary>
        /// Fixed at false; the sentence is named through SentenceName instead.
        /// </summary>
        public override bool SupportsSentence
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This name is looked up in the sentence service in each phase. An unknown name is
        /// tolerated during collection and reference counting and is reported only by validate.
        /// </summary>
        private String sentenceName;

        public String SentenceName
        {
            get { return sentenceName; }
            set { sentenceName = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var sentences = provider.GetService<ISentenceService>();

            // An unknown sentence skips the marking below, but the config flags further down are
            // still set.
            if (sentences.Exists(sentenceName)) 
            {
                QCodeSentence sentence = sentences.Get(sentenceName);

                if (IsBg1)
                {
                    sentence.UsedInBg1 = true;
                }
                else if (IsBg2)
                {
                    sentence.UsedInBg2 = true;
                }
                else if (FgPath is QCodeSubroutine)
                {
                    // A subroutine can be used from several contexts, so each of its usage flags
                    // is copied across; for example, one used in Fg and Bg2 marks the sentence for
                    // both.
                    QCodeSubroutine subroutine = (FgPath as QCodeSubroutine);
                    if (subroutine.UsedInBg1)
                    {
                        sentence.UsedInBg1 = true;
                    }
                    if (subroutine.UsedInBg2)
                    {
                        sentence.UsedInBg2 = true;
                    }
                    if (subroutine.UsedInFg)
                    {
                        sentence.UsedInFg = true;
                    }
                }
                else
                {
                    sentence.UsedInFg = true;
                }
            }

            // The same context choice as above, repeated for the configuration flags; a subroutine
            // with no usage flag set adds none.
            if (IsBg1)
            {
                config.Set(ConfigId.BG1_PLAYS);
            }
            else if (IsBg2)
            {
                config.Set(ConfigId.BG2_PLAYS);
            }
            else
            {
                if (FgPath is QCodeSubroutine)
                {
                    QCodeSubroutine subroutine = (FgPath as QCodeSubroutine);
                    if (subroutine.UsedInBg1) 
                    {
                        config.Set(ConfigId.BG1_PLAYS);
                    }
                    if (subroutine.UsedInBg2) 
                    {
                        config.Set(ConfigId.BG2_PLAYS);
                    }
                    if (subroutine.UsedInFg) 
                    {
                        config.Set(ConfigId.FG_PLAYS);
                    }
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYS);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var sentences = provider.GetService<ISentenceService>();

            // This is the only check here; a defined sentence passes with no further rules.
            if (!sentences.Exists(sentenceName))
            {
                ec.Add(Location, QCodeErrorId.SentenceIsNotDefined, sentenceName);
                return;
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            var sentences = provider.GetService<ISentenceService>();

            if (sentences.Exists(sentenceName))
            {
                // Called once for each PlayS step that names a defined sentence.
                sentences.Get(sentenceName).AddRefCount(provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_PlayS",
                new INyasmExpression[] { FBG, 
                    CodegenHelper.AsExpression(RenderFormat.FormatSentenceLabel(sentenceName)),
             });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { 
                    PathType.Agent, 
                    PathType.Person, 
                    PathType.AgentOrPerson, 
                    PathType.AudioRecording,
                    PathType.REMarker,
                    PathType.NormalPath,
                    PathType.Step,
                    PathType.Sentence,
                };
            }
        }
    }
}
