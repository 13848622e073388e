/*
 * Models the play steps: a shared base for play statements, a step that plays a named sentence
 * inline, and an abstract voice-play step with an optional channel. The main job of
 * collectInformation is to set program-config flags for the path each step runs in: background 1,
 * background 2, foreground, or, inside a subroutine, every path the subroutine is used in. Some of
 * these flags depend on flags that other steps set earlier. codegen for a sentence generates the
 * sentence's own steps in place after pointing them at this step's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Gives derived play steps empty collect and validate hooks, plus three public fields with
    /// default values (0, -1, -1) for derived types to fill in.
    /// </summary>
    abstract class StepSystemFunctionPlayBase : StepSystemFunction, IUsageRestrictedStep
    {
        public int PlayIndexStarEndOpen = 0;
        public int PlayStar = -1;
        public int PlayEnd = -1;

        public StepSystemFunctionPlayBase()
            : base()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }




    /// <summary>
    /// Refers to a sentence by name. The sentence's steps are looked up in the sentence service and
    /// expanded where this step stands.
    /// </summary>
    class StepSystemFunctionPlayS : StepSystemFunction, IUsageRestrictedStep
    {
        private String sentenceName;
        private Operand melodyNameOp;
        private static int id;

        public StepSystemFunctionPlayS()
            : base()
        {
            // TYPE_SENTENCE marks this step type, so the collectInformation filter below can tell
            // play-sentence steps apart from the others.
            Type = StepType.TYPE_SENTENCE;
        }

        public String SentenceName
        {
            get { return sentenceName; }
            set { sentenceName = value; }
        }

        public Operand MelodyNameOp
        {
            get { return melodyNameOp; }
            set { melodyNameOp = value; }
        }

        /// <summary>
        /// sentenceName must be non-null, because it is trimmed before the lookup. An unknown name
        /// changes no sentence flags but still sets the config flags below.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            IOptionService optionService = provider.GetService<IOptionService>();
            ISentenceService sentenceService = provider.GetService<ISentenceService>();
            if (sentenceService.Contains(sentenceName.Trim()))
            {
                QCodeSentence sentence = sentenceService.GetSentence(sentenceName.Trim());

                // The loop body only sets a flag, so the sentence is marked used in a path only if
                // it holds at least one step that is not itself a play-sentence step. With zero
                // such steps, no usage flag is set.
                foreach (Step step in sentence.StepsImpl.Where(step => step.Type != StepType.TYPE_SENTENCE))
                {
                    if (this.IsBg1)
                    {
                        sentence.UsedInBg1 = true;
                    }
                    else if (this.IsBg2)
                    {
                        sentence.UsedInBg2 = true;
                    }
                    else
                    {
                        sentence.UsedInFg = true;
                    }
                }
            }

            // These flags select which path owns the play-sentence support. Inside a subroutine,
            // each path the subroutine is used in gets its own flag, so one step can set several
            // flags.
            if (this.IsBg1)
            {
                programConfig.hasBg1PlayS = true;
            }
            else if (this.IsBg2)
            {
                programConfig.hasBg2PlayS = true;
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                QCodeSubroutine subroutine = this.FgPath as QCodeSubroutine;
                if (subroutine.UsedInBg1) programConfig.hasBg1PlayS = true;
                if (subroutine.UsedInBg2) programConfig.hasBg2PlayS = true;
                if (subroutine.UsedInFg) programConfig.hasFgPlayS = true;
            }
            else
            {
                programConfig.hasFgPlayS = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ISentenceService sentenceService = provider.GetService<ISentenceService>();
            if (!sentenceService.Contains(sentenceName.Trim()))
            {
                ec.Add(Location, QCodeErrorId.SentenceDoesnotExist, sentenceName);
            }
        }

        /// <summary>
        /// The name is passed as stored, without the Trim used by the lookups in the other methods.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            ISentenceService sentenceService = provider.GetService<ISentenceService>();
            sentenceService.AddRefCount(sentenceName, provider);
        }

        /// <summary>
        /// Expands the sentence in place. Each of its steps is pointed at this step's path and
        /// generated, and the results are appended in order.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            ISentenceService sentenceService = provider.GetService<ISentenceService>();

            id++;
            QCodeSentence sentence = sentenceService.GetSentence(sentenceName.Trim());

            NyasmCodeCollection codeCollection = new NyasmCodeCollection();

            if (!this.IsBg)
            {
                // The sentence's step objects are shared, so these assignments change them for
                // every later expansion. Each codegen call sets the paths right before generating,
                // so the code emitted here uses this step's path.
                foreach (Step step in sentence.StepsImpl)
                {
                    step.BgPath = null;
                    step.FgPath = this.FgPath;
                    codeCollection.AddCode(step.codegen(provider));
                }
            }
            else if (this.IsBg1)
            {

                // For a background path the step keeps the background and clears the foreground
                // path. This is the reverse of the branch above, so each step generates for
                // exactly one path.
                foreach (Step step in sentence.StepsImpl)
                {
                    step.BgPath = this.BgPath;
                    step.FgPath = null;
                    codeCollection.AddCode(step.codegen(provider));
                }
            }

            else if (this.IsBg2)
            {
                foreach (Step step in sentence.StepsImpl)
                {
                    step.BgPath = this.BgPath;
                    step.FgPath = null;
                    codeCollection.AddCode(step.codegen(provider));
                }
            }
            // If IsBg holds but neither IsBg1 nor IsBg2 does, no branch runs and the collection
            // comes back empty.
            return codeCollection;
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.Subroutine, PathType.Template };
            }
        }
    }

    


    /// <summary>
    /// A voice-play step. The constructor's sMode flag decides between the plain PlayV variant and
    /// the PlayVS variant in the config flags, and Channel optionally names an output channel.
    /// </summary>
    abstract class StepSystemFunctionPlayV : StepSystemFunctionPlayBase
    {
        public String AliasNo = "";

        private bool sMode;

        public StepSystemFunctionPlayV(bool sMode)
        {
            this.sMode = sMode;
        }

        protected bool SMode
        {
            get { return sMode; }
        }

        public Operand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// For each path the step runs in, the S variant sets the PlayVS flag. The plain variant
        /// sets PlayV, and sets PlayVS as well when any of that path's five Wait…N flags is already
        /// set. Those Wait flags count only if an earlier collectInformation call set them, so the
        /// result depends on the order in which steps are visited.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IProgramConfig programConfig = provider.GetService<IProgramConfig>();
            if (this.IsBg1) // bg1
            {
                if (sMode)
                    programConfig.hasBg1PlayVS = true;
                else
                {
                    programConfig.hasBg1PlayV = true;
                    if (programConfig.hasBg1WaitAN ||
                        programConfig.hasBg1WaitDN ||
                        programConfig.hasBg1WaitMN ||
                        programConfig.hasBg1WaitTN ||
                        programConfig.hasBg1WaitVN)
                    {
                        programConfig.hasBg1PlayVS = true;
                    }
                }


            }
            else if (this.IsBg2) // bg2
            {
                if (sMode) programConfig.hasBg2PlayVS = true;
                else
                {
                    programConfig.hasBg2PlayV = true;
                    if (programConfig.hasBg2WaitAN ||
                        programConfig.hasBg2WaitDN ||
                        programConfig.hasBg2WaitMN ||
                        programConfig.hasBg2WaitTN ||
                        programConfig.hasBg2WaitVN)
                    {
                        programConfig.hasBg2PlayVS = true;
                    }
                }
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                QCodeSubroutine subroutine = this.FgPath as QCodeSubroutine;

                if (subroutine.UsedInBg1)
                {
                    if (sMode) programConfig.hasBg1PlayVS = true;
                    else
                    {
                        programConfig.hasBg1PlayV = true;
                        if (programConfig.hasBg1WaitAN ||
                        programConfig.hasBg1WaitDN ||
                        programConfig.hasBg1WaitMN ||
                            programConfig.hasBg1WaitTN ||
                            programConfig.hasBg1WaitVN)
                        {
                            programConfig.hasBg1PlayVS = true;
                        }
                    }
                }
                if (subroutine.UsedInBg2)
                {
                    if (sMode) programConfig.hasBg2PlayVS = true;
                    else
                    {
                        programConfig.hasBg2PlayV = true;
                        if (programConfig.hasBg2WaitAN ||
                        programConfig.hasBg2WaitDN ||
                        programConfig.hasBg2WaitMN ||
                            programConfig.hasBg2WaitTN ||
                            programConfig.hasBg2WaitVN)
                        {
                            programConfig.hasBg2PlayVS = true;
                        }
                    }
                }


                if (subroutine.UsedInFg)
                {
                    if (sMode) programConfig.hasFgPlayVS = true;
                    else
                    {
                        programConfig.hasFgPlayV = true;
                        if (programConfig.hasFgWaitAN ||
                        programConfig.hasFgWaitDN ||
                        programConfig.hasFgWaitMN ||
                            programConfig.hasFgWaitTN ||
                            programConfig.hasFgWaitVN)
                        {
                            programConfig.hasFgPlayVS = true;
                        }
                    }
                }
            }
            else // fg
            {
                if (sMode)
                {
                    programConfig.hasFgPlayVS = true;
                }
                else
                {
                    programConfig.hasFgPlayV = true;
                    if (programConfig.hasFgWaitAN ||
                        programConfig.hasFgWaitDN ||
                        programConfig.hasFgWaitMN ||
                            programConfig.hasFgWaitTN ||
                            programConfig.hasFgWaitVN)
                    {
                        programConfig.hasFgPlayVS = true;
                    }
                }
            }
            // Only the channel numbers 0 to 3 mark a channel as used; any other number falls
            // through the switch and changes nothing.
            if (this.Channel != null)
            {
                switch (Channel.NumberValue)
                {
                    case 0:
                        programConfig.Ch0Used = true;
                        break;
                    case 1:
                        programConfig.Ch1Used = true;
                        break;
                    case 2:
                        programConfig.Ch2Used = true;
                        break;
                    case 3:
                        programConfig.Ch3Used = true;
                        break;
                }
            }


        }

        /// <summary>
        /// The channel rule depends on the hardware body. Direction46 requires a channel in 0..3, a
        /// Chip45 body without Direction46 rejects any channel, and any other body accepts
        /// anything.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            IOptionService optionService = provider.GetService<IOptionService>();
            if (optionService.Body.Supports(HardwareFunction.Direction46))
            {
                if (this.Channel == null)
                {
                    ec.Add(Location, QCodeErrorId.ChannelParamMissing);
                }
                else
                {
                    ParameterRules.Apply(ParameterRules.IsChannel(new[] { 0, 1, 2, 3 },
                        "Ch0 ~ Ch3 or 0 ~ 3"), Channel).PopulateTo(ec);
                }
            }
            else if (optionService.Body.Supports(HardwareFunction.Chip45) &&
                this.Channel != null)
            {
                ec.Add(Location, QCodeErrorId.ChannelParameterNotSupported);
            }
        }
    }
}
