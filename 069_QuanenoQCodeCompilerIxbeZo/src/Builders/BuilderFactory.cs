/*
 * Hands out a new builder for each script section the IxbeZo compiler parses and wires each
 * builder to what it writes into. Option-like sections get setters that write straight into the
 * program resolved from the provider. Path-like sections share one PathStepBuilder made on first
 * use, so the error collector must be registered before the first of them is created. The program
 * itself is looked up on every access instead of being held.
 */
using System;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Maps each script section to its builder for the IxbeZo compiler. All step-building
    /// sections share one PathStepBuilder; sections the chip has no builder for give null and are
    /// skipped (the supported-section check reports them).
    /// </summary>
    internal class BuilderFactory : IBuilderFactory
    {
        /// <summary>
        /// Option lines of the SPI flash section go to the program options.
        /// </summary>
        private class OptionSetter : IQCodeOptionSetter
        {
            /// <summary>
            /// Keeps the provider rather than the program, so the program is resolved anew at every
            /// SetValue call.
            /// </summary>
            private readonly IServiceProvider provider;
            private readonly SectionId section;

            public OptionSetter(IServiceProvider provider, SectionId section)
            {
                this.provider = provider;
                this.section = section;
            }

            /// <summary>
            /// ec and nameLoc are not passed on. What is passed is the value location, the
            /// statement location, the key, the value, the provider and this setter's section.
            /// </summary>
            public void SetValue(IErrorCollect ec, Quaneno.Core.ITextLocation nameLoc, Quaneno.Core.ITextLocation valLoc, Quaneno.Core.ITextLocation stmtLocation, string key, string value)
            {
                provider.GetService<QCodeProgram>().Option.SetValue(valLoc, stmtLocation, key, value, provider, section);
            }
        }

        private readonly IServiceProvider provider;
        /// <summary>
        /// Null until StepBuilder is first read.
        /// </summary>
        private PathStepBuilder stepBuilder;

        public BuilderFactory(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Created on first use; later calls return the same instance.
        /// </summary>
        private PathStepBuilder StepBuilder
        {
            get
            {
                if (stepBuilder == null)
                {
                    // Built from the provider's IErrorCollect, so that service must be available
                    // when the first path-like section is created.
                    stepBuilder = new PathStepBuilder(provider.GetService<IErrorCollect>());
                }
                return stepBuilder;
            }
        }

        private QCodeProgram Program
        {
            // Not cached: each read asks the provider again, unlike StepBuilder.
            get { return provider.GetService<QCodeProgram>(); }
        }

        public ISectionBuilder Create(SectionId id)
        {
            // Every call returns a fresh builder, except that the seven step-building sections
            // below all receive the same StepBuilder instance.
            switch (id)
            {
                case SectionId.OPTION:
                    return new OptionSectionBuilder(provider);
                case SectionId.VOICE_FILE:
                    return new VoiceFileSectionBuilder();
                case SectionId.MELODY_DATABASE:
                    return new MelodyDatabaseSectionBuilder();
                case SectionId.ACTION_FILE:
                    return new ActionFileSectionBuilder();
                case SectionId.ACTION_IO:
                    // Action IO options go to the program's action section.
                    return new ActionIoSectionBuilder(new AioOptionSetter(Program.AioSection.Options, SectionId.ACTION_IO));
                case SectionId.PWM_IO:
                    return new PwmIoSectionBuilder(provider);
                case SectionId.SPI_FLASH:
                    // SPI flash options go through OptionSetter tagged with SPI_FLASH, so they
                    // reach the program's Option together with that section id.
                    return new SpiFlashSectionBuilder(new OptionSetter(provider, SectionId.SPI_FLASH));

                case SectionId.IO:
                    return new IoSectionBuilder(provider);
                case SectionId.IO_EXPANDER:
                    return new IoExpanderSectionBuilder(provider);

                // The main and the four expander input-state sections share one builder type.
                // ModelInitializer later uses the section id to choose which collection receives
                // the states.
                case SectionId.INPUT_STATE:
                case SectionId.INPUT_STATE_EXP0:
                case SectionId.INPUT_STATE_EXP1:
                case SectionId.INPUT_STATE_EXP2:
                case SectionId.INPUT_STATE_EXP3:
                    return new InputStateSectionBuilder();
                case SectionId.OUTPUT_STATE:
                case SectionId.OUTPUT_STATE_EXP0:
                case SectionId.OUTPUT_STATE_EXP1:
                case SectionId.OUTPUT_STATE_EXP2:
                case SectionId.OUTPUT_STATE_EXP3:
                    return new IxbeZoOutputStateSectionBuilder();
                case SectionId.NOTEON_STATE:
                    return new NoteonStateSectionBuilder();
                case SectionId.MELODYMARK_STATE:
                    return new IxbeZoMelodymarkStateSectionBuilder();
                case SectionId.WAVEMARK_STATE:
                    return new WavemarkStateSectionBuilder();
                case SectionId.ACTIONMARK_STATE:
                    return new ActionMarkStateSectionBuilder();
                case SectionId.PWMIO_MARK_STATE:
                    return new PiomarkStateSectionBuilder();

                case SectionId.PATH:
                    return new PathSectionBuilder(StepBuilder);
                case SectionId.BACKGROUND1:
                    return new Background1SectionBuilder(StepBuilder);
                case SectionId.BACKGROUND2:
                    return new Background2SectionBuilder(StepBuilder);
                case SectionId.IR_RECEIVE:
                    return new IrReceiveSectionBuilder(StepBuilder);
                case SectionId.SUBROUTINE:
                    return new SubroutineSectionBuilder(StepBuilder);
                case SectionId.MACRO:
                    return new MacroSectionBuilder(StepBuilder);
                case SectionId.SENTENCE:
                    return new SentenceSectionBuilder(StepBuilder);

                case SectionId.ASM:
                    return new AsmSectionBuilder();
                case SectionId.QIO_CUSTOM:
                    return new QioCustomSectionBuilder();
                case SectionId.QIO:
                    // The QIO option setter writes into Program.QioSection.Options at once.
                    // ModelInitializer.SetQioSection skips a section that is that same object.
                    return new QioSectionBuilder(new QioOptionSetter(Program.QioSection.Options));
                case SectionId.QFID:
                    return new QfidSectionBuilder(provider);
                case SectionId.SYMBOL:
                    return new SymbolSectionBuilder();
                case SectionId.TABLE:
                    return new TableSectionBuilder();
                case SectionId.VARIABLE:
                    return new VariableSectionBuilder();

                default:
                    // Any other id gives null.
                    return null;
            }
        }
    }
}
