/*
 * Maps each section id to the builder that parses that section for the NY45 target. All path-like
 * sections share one lazily created PathStepBuilder, so their steps are built with the same error
 * collector. The constructor reads the program's action-IO options at once, so prog and
 * prog.AioSection must be set before construction. Create returns a new builder on every call, and
 * it returns null for the audio-assign section and for any id without a case, so callers must
 * handle null. The action-IO and QIO setters are built once per factory and reused.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax.Steps;
namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class BuilderFactory : IBuilderFactory
    {
        /// <summary>
        /// Backing field for StepBuilder; it stays null until a path-like section is first
        /// requested.
        /// </summary>
        PathStepBuilder _stepBuilder;
        IErrorCollect ec;
        QCodeProgramOld prog;

        /// <summary>
        /// Writes action-IO option values into prog.AioSection.Options; every
        /// ActionIoSectionBuilder this factory creates is given this same instance.
        /// </summary>
        IQCodeOptionSetter actionIoSetter;
        /// <summary>
        /// Reports every QIO option as error OP03 and stores nothing.
        /// </summary>
        IQCodeOptionSetter qioSetter;

        /// <summary>
        /// Creates the shared step builder on first use, so a factory that never sees a path,
        /// background, IR, sentence, subroutine or macro section never builds one. Later calls
        /// return the same instance.
        /// </summary>
        PathStepBuilder StepBuilder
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

        public BuilderFactory(IErrorCollect ec, QCodeProgramOld prog)
        {
            this.ec = ec;
            this.prog = prog;
            // prog.AioSection is dereferenced here, so a null prog or AioSection fails at
            // construction rather than at Create.
            actionIoSetter = new QCode.Compiler.Builders.AioOptionSetter(prog.AioSection.Options,
                QCode.SectionId.ACTIONIO_SECTION);
            qioSetter = new ErrorOptionSetter();
        }

        public ISectionBuilder Create(QCode.SectionId id)
        {
            switch (id)
            {
                case SectionId.OPTION_SECTION:
                    return new OptionSectionBuilder();
                case SectionId.IO_SECTION:
                    return new IoSectionBuilder();
                case SectionId.IO_PIN_SECTION:
                    return new IoPinSectionBuilder();
                case SectionId.ACTION_SECTION:
                    return new QCode.Compiler.Builders.ActionFileSectionBuilder();
                case SectionId.ENVELOPE_SECTION:
                    return new QCode.Compiler.Builders.EnvelopeFilesSectionBuilder();
                case SectionId.INSTRUMENT_SECTION:
                    return new QCode.Compiler.Builders.InstrumentFileSectionBuilder();
                case SectionId.VOICE_SECTION:
                    return new QCode.Compiler.Builders.VoiceFileSectionBuilder();
                case SectionId.MUSIC_SECTION:
                    return new QCode.Compiler.Builders.MusicFileSectionBuilder();
                case SectionId.MDB_SECTION:
                    return new QCode.Compiler.Builders.MelodyDatabaseSectionBuilder();
                case SectionId.CORE_SECTION:
                    return new QCode.Compiler.Builders.CoreSectionBuilder();
                case SectionId.ACTIONIO_SECTION:
                    return new QCode.Compiler.Builders.ActionIoSectionBuilder(actionIoSetter);
                case SectionId.QIO_SECTION:
                    return new QCode.Compiler.Builders.QioSectionBuilder(qioSetter);
                case SectionId.INPUT_STATE_SECTION:
                    return new QCode.Compiler.Builders.InputStateSectionBuilder();
                case SectionId.OUTPUT_STATE_SECTION:
                    return new NY45OutputStateSectionBuilder();
                case SectionId.MELODYMARK_STATE_SECTION:
                    return new QCode.Compiler.Builders.MelodymarkStateSectionBuilder();
                case SectionId.WAVEMARK_STATE_SECTION:
                    return new QCode.Compiler.Builders.WavemarkStateSectionBuilder();
                case SectionId.NOTEON_STATE_SECTION:
                    return new QCode.Compiler.Builders.NoteonStateSectionBuilder();
                case SectionId.ACTIONMARK_STATE_SECTION:
                    return new ActionMarkStateSectionBuilder();
                case SectionId.SYMBOL_SECTION:
                    return new QCode.Compiler.Builders.SymbolSectionBuilder();
                case SectionId.TABLE_SECTION:
                    return new QCode.Compiler.Builders.TableSectionBuilder();
                // This section has no builder, so it gets the same null result as an unknown id.
                case SectionId.AUDIO_ASSIGN_SECTION:
                    return null;
                case SectionId.ASM_SECTION:
                    return new QCode.Compiler.Builders.AsmSectionBuilder();
                case SectionId.QIOCUSTOM_SECTION:
                    return new QCode.Compiler.Builders.QioCustomSectionBuilder();
                // From here down, each section receives the same StepBuilder instance.
                case SectionId.PATH_SECTION:
                    return new PathSectionBuilder(StepBuilder);
                case SectionId.BACKGROUND1_SECTION:
                    return new Background1SectionBuilder(StepBuilder);
                case SectionId.BACKGROUND2_SECTION:
                    return new Background2SectionBuilder(StepBuilder);
                case SectionId.IR_RECEIVE_SECTION:
                    return new IrReceiveSectionBuilder(StepBuilder);
                case SectionId.SENTENCE_SECTION:
                    return new SentenceSectionBuilder(StepBuilder);
                case SectionId.SUBROUTINE_SECTION:
                    return new SubroutineSectionBuilder(StepBuilder);
                case SectionId.MACRO_SECTION:
                    return new MacroSectionBuilder(StepBuilder);
            }
            // Reached for ids with no case above; the caller gets null.
            return null;
        }

        /// <summary>
        /// Option setter that accepts no options: every key passed to it becomes an error.
        /// </summary>
        class ErrorOptionSetter : IQCodeOptionSetter
        {
            public void SetValue(IErrorCollect ec, ITextLocation nameLoc, ITextLocation valLoc, ITextLocation stmtLocation, string key, string value)
            {
                // Only the name location and the key go into the error; valLoc, stmtLocation and
                // value are ignored.
                ec.Add(nameLoc, QCodeErrorId.OP03, key);
            }
        }
    }
}
