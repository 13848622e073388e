using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    /// <summary>
    /// Maps each script section to its NY9T builder. All step-building sections of one factory
    /// share a single PathStepBuilder.
    /// </summary>
    class BuilderFactory : IBuilderFactory
    {
        private PathStepBuilder _stepBuilder;
        private IErrorCollect ec;
        private IQCodeOptionSetter aioOptionSetter;

        public BuilderFactory(IErrorCollect ec, QCodeProgram prog)
        {
            this.ec = ec;
            // Action IO options go to the program's AioSection.
            this.aioOptionSetter = new AioOptionSetter(prog.AioSection.Options, SectionId.ACTION_IO);
        }

        /// <summary>
        /// Created on first use, so factories that never build a step section never make one.
        /// Later calls return the same instance.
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

        public ISectionBuilder Create(SectionId id)
        {
            switch (id)
            {
                case SectionId.OPTION:
                    return new OptionSectionBuilder();
                case SectionId.ACTION_FILE:
                    return new ActionFileSectionBuilder();
                case SectionId.ACTION_IO:
                    return new ActionIoSectionBuilder(aioOptionSetter);
                case SectionId.TOUCHKEY_FILE:
                    return new NY9TTouchkeyFileSectionBuilder();
                case SectionId.IO:
                    return new IoSectionBuilder();
                case SectionId.IO_PIN:
                    return new IoPinSectionBuilder();
                case SectionId.INPUT_STATE:
                    return new InputStateSectionBuilder();
                case SectionId.OUTPUT_STATE:
                    return new NY9TOutputStateSectionBuilder();
                case SectionId.ACTIONMARK_STATE:
                    return new ActionMarkStateSectionBuilder();
                case SectionId.PATH:
                    return new PathSectionBuilder(StepBuilder);
                case SectionId.BACKGROUND1:
                    return new Background1SectionBuilder(StepBuilder);
                case SectionId.BACKGROUND2:
                    return new Background2SectionBuilder(StepBuilder);
                case SectionId.ASM:
                    return new AsmSectionBuilder();
                case SectionId.SUBROUTINE:
                    return new SubroutineSectionBuilder(StepBuilder);
                case SectionId.MACRO:
                    return new MacroSectionBuilder(StepBuilder);
                case SectionId.SENTENCE:
                    return new SentenceSectionBuilder(StepBuilder);
                case SectionId.QIO_CUSTOM:
                    return new QioCustomSectionBuilder();
                case SectionId.SYMBOL:
                    return new SymbolSectionBuilder();
                case SectionId.TABLE:
                    return new TableSectionBuilder();
                // Any other section id gives null, so callers must handle a missing builder.
                default:
                    return null;
            }
        }
    }
}
