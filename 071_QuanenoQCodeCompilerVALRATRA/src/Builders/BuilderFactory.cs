/*
 * Creates the section builder for each section id and shares the state that some of these builders
 * need. The constructor reads the program's AIO options once, so every AIO builder from one
 * factory writes through the same setter. The step-based builders (background, IR receive, macro,
 * path, sentence, subroutine) all receive one lazily made PathStepBuilder tied to the factory's
 * error collector. Every other builder is constructed without arguments.
 */
using System;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Maps each section id to its VALRATRA builder. All step-based sections share one PathStepBuilder.
    /// </summary>
    class BuilderFactory : IBuilderFactory
    {
        /// <summary>
        /// Stays null until a step-based section is first requested, so read it only through
        /// StepBuilder.
        /// </summary>
        PathStepBuilder _stepBuilder;
        IErrorCollect ec;
        IQCodeOptionSetter aioOptionSetter;
        public BuilderFactory(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            // prog and its AioSection must already be set here, because their options are read
            // only once, at construction.
            aioOptionSetter = new AioOptionSetter(prog.AioSection.Options, SectionId.AIO);
        }
        PathStepBuilder StepBuilder
        {
            get
            {
                // Made on first use, so a factory that never builds a step-based section never
                // creates one; later calls return the same instance.
                if (_stepBuilder == null)
                    _stepBuilder = new PathStepBuilder(ec);
                return _stepBuilder;
            }
        }
        /// <summary>
        /// Returns a fresh builder on every call; only the PathStepBuilder and the AIO option
        /// setter are reused across calls.
        /// </summary>
        public ISectionBuilder Create(SectionId id)
        {
            switch (id)
            {
                case SectionId.Action:
                    return new ActionFileSectionBuilder();
                case SectionId.AIO:
                    return new ActionIoSectionBuilder(aioOptionSetter);
                case SectionId.ActionmarkState:
                    return new ActionMarkStateSectionBuilder();
                case SectionId.Asm: 
                    return new AsmSectionBuilder();
                // Both background slots share the same step builder and differ only in the path
                // type their builder creates.
                case SectionId.Bg1:
                    return new Background1SectionBuilder(this.StepBuilder);
                case SectionId.Bg2:
                    return new Background2SectionBuilder(this.StepBuilder);
                case SectionId.Inputstate:
                    return new InputStateSectionBuilder();
                case SectionId.IO:
                    return new IoSectionBuilder();
                case SectionId.IOPin:
                    return new IoPinSectionBuilder();
                case SectionId.IrReceive:
                    return new IrReceiveSectionBuilder(this.StepBuilder);
                case SectionId.Macro:
                    return new MacroSectionBuilder(this.StepBuilder);
                case SectionId.MelodyDatabase:
                    return new MelodyDatabaseSectionBuilder();
                case SectionId.MelodymarkState:
                    return new MelodymarkStateSectionBuilder();
                case SectionId.NoteonState:
                    return new NoteonStateSectionBuilder();
                case SectionId.Option:
                    return new OptionSectionBuilder();
                case SectionId.Outputstate:
                    // The output-state section is built by the NY7-specific builder.
                    return new NY7OutputStateSectionBuilder();
                case SectionId.Path:
                    return new PathSectionBuilder(this.StepBuilder);
                case SectionId.Sentence:
                    return new SentenceSectionBuilder(this.StepBuilder);
                case SectionId.Subroutine:
                    return new SubroutineSectionBuilder(this.StepBuilder);
                case SectionId.Symbol:
                    return new SymbolSectionBuilder();
                case SectionId.Table:
                    return new TableSectionBuilder();
                case SectionId.VoiceDatabase:
                    return new VoiceFileSectionBuilder();
                case SectionId.Qfid:
                    return new QfidSectionBuilder();
                // Section ids with no VALRATRA builder return null, so callers must handle a null
                // result.
                default:
                    return null;
            }
        }
    }
}
