/*
 * Maps each section id to the builder that parses that section for the NY6 compiler. Each Create
 * call returns a new builder, or null for ids with no case. The builders for paths, backgrounds,
 * IR receive, subroutines, macros and sentences all share one PathStepBuilder, created on first
 * use. The option and SPI flash builders write through setters bound to the program passed to the
 * constructor.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    class BuilderFactory : Quaneno.QCode.Compiler.Builders.IBuilderFactory
    {
        /// <summary>
        /// Adapter that forwards each option statement into the program's option object. The error
        /// collector and name location it receives are not passed on.
        /// </summary>
        class OptionSetter : IQCodeOptionSetter
        {
            NY6.Model.QCodeProgram prog;
            public OptionSetter(Model.QCodeProgram prog)
            {
                this.prog = prog;
            }
            public void SetValue(IErrorCollect ec, ITextLocation nameLoc, ITextLocation valLoc, ITextLocation stmtLocation, string key, string value)
            {
                prog.Option.SetValue(valLoc, stmtLocation, key, value, prog);
            }
        }

        private PathStepBuilder _stepBuilder;
        /// <summary>
        /// Created on first access and then reused, so every step-based section built by one
        /// factory shares a single instance. It takes the factory's error collector, which the
        /// constructor sets before any Create call can run.
        /// </summary>
        private PathStepBuilder StepBuilder
        {
            get
            {
                if (_stepBuilder == null)
                {
                    _stepBuilder = new PathStepBuilder(ec);
                }
                return _stepBuilder;
            }
        }

        private IQCodeOptionSetter optionSetter;
        private IErrorCollect ec;
        private IQCodeOptionSetter aioOptionSetter;

        /// <summary>
        /// Reads prog.AioSection.Options at once, so prog and its AioSection must be non-null when
        /// the factory is built.
        /// </summary>
        public BuilderFactory(IErrorCollect ec, Model.QCodeProgram prog)
        {
            this.ec = ec;
            this.optionSetter = new OptionSetter(prog);
            // Action IO options go to the AIO section's own option set, tagged with
            // SectionId.ActionIo, rather than through the program option setter.
            this.aioOptionSetter = new AioOptionSetter(prog.AioSection.Options, SectionId.ActionIo);
        }

        public Compiler.Builders.ISectionBuilder Create(SectionId id)
        {
            switch (id)
            {
                case SectionId.Option:
                    return new OptionSectionBuilder();
                case SectionId.VoiceFile:
                    return new Quaneno.QCode.Compiler.Builders.VoiceFileSectionBuilder();
                case SectionId.MelodyDatabase:
                    return new Quaneno.QCode.Compiler.Builders.MelodyDatabaseSectionBuilder();
                case SectionId.ActionFile:
                    return new Quaneno.QCode.Compiler.Builders.ActionFileSectionBuilder();
                case SectionId.ActionIo:
                    return new Quaneno.QCode.Compiler.Builders.ActionIoSectionBuilder(aioOptionSetter);
                case SectionId.SpiFlash:
                    // SPI flash settings use the same OptionSetter, so they end up in prog.Option.
                    return new Quaneno.QCode.Compiler.Builders.SpiFlashSectionBuilder(optionSetter);
                
                case SectionId.Io:
                    return new IoSectionBuilder();
                case SectionId.IoPin:
                    return new IoPinSectionBuilder();
                case SectionId.InputState:
                    return new Quaneno.QCode.Compiler.Builders.InputStateSectionBuilder();
                case SectionId.OutputState:
                    return new NY6OutputStateSectionBuilder();
                case SectionId.NoteOnState:
                    return new Quaneno.QCode.Compiler.Builders.NoteonStateSectionBuilder();
                case SectionId.MelodyMark:
                    return new Quaneno.QCode.Compiler.Builders.MelodymarkStateSectionBuilder();
                case SectionId.ActionMark:
                    return new ActionMarkStateSectionBuilder();
                case SectionId.Path:
                    return new PathSectionBuilder(StepBuilder);
                case SectionId.Background1:
                    return new Background1SectionBuilder(StepBuilder);
                case SectionId.Background2:
                    return new Background2SectionBuilder(StepBuilder);
                case SectionId.Asm:
                    return new Quaneno.QCode.Compiler.Builders.AsmSectionBuilder();
                case SectionId.IrReceive:
                    return new IrReceiveSectionBuilder(StepBuilder);
                case SectionId.Subroutine:
                    return new SubroutineSectionBuilder(StepBuilder);
                case SectionId.MACRO:
                    return new MacroSectionBuilder(StepBuilder);
                case SectionId.Sentence:
                    return new SentenceSectionBuilder(StepBuilder);
                case SectionId.SYMBOL:
                    return new Quaneno.QCode.Compiler.Builders.SymbolSectionBuilder();
                case SectionId.Table:
                    return new Quaneno.QCode.Compiler.Builders.TableSectionBuilder();
                // Ids without a case return null instead of throwing.
                default:
                    return null;
            }
        }

    }
}
