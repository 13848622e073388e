/*
 * Conditional step that emits one M_QCI_JmpPlayCh test on a sound channel, branching to the true
 * target, followed by the shared false-branch code from the base class. Validation adds a
 * channel-range rule on top of the base target checks, and the step is barred from the path types
 * listed in ForbiddenInPaths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepConditionalChUsed : StepConditionalBase
    {
        /// <summary>
        /// Optional; when null, codegen passes channel 4 and validate skips the channel rule.
        /// </summary>
        public Operand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Adds nothing beyond the base class.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            // do nothing
        }

        public override void validate(IServiceProvider provider)
        {
            var collector = provider.GetService<IErrorCollect>();

            // Base target errors are collected before the channel error.
            base.validate(provider);

            if (Channel != null)
            {
                // Checks the channel against Info.SupportedVoiceChannels and uses
                // Info.VoiceChannelsText_NumberOrChannel for the error wording.
                ParameterRules.Apply(
                    ParameterRules.IsChannel(
                        Info.SupportedVoiceChannels,
                        Info.VoiceChannelsText_NumberOrChannel
                    ),
                    Channel
                ).PopulateTo(collector);
            }
        }

        /// <summary>
        /// TruePath must be set and must resolve, or TruePathLabel throws. The operands are FBG,
        /// the channel number, then the thread selector and label of the true target.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();

            //======::JmpPlayCh	&fbg, #SOUND_CH, #TRUE_PATH;
            codes.AddCode(new NyasmCommand("M_QCI_JmpPlayCh", new NyasmExpressionCollection()
                                                                .Add(FBG,
                                                                        Channel == null
                                                                     ? CodegenHelper.AsExpression(4)
                                                                     : CodegenHelper.AsExpression(Channel.NumberValue))
                                                                .Add(TruePathLabel(provider, TruePath.Text))));

            // The false branch is appended after the test so it runs when the jump is not taken.
            codegenFalsePath(codes, provider);

            return codes;
        }

        /// <summary>
        /// Path types where this step is reported as not allowed; the list matches the checksum
        /// step's list.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.EVENT_BUTTON_PRESS_NORMAL,
                    PathType.EVENT_DATA_PORT_NORMAL,
                    PathType.EVENT_SIGNAL_NORMAL,
                    PathType.EVENT_BUTTON_PRESS_IR,
                    PathType.MISC_NORMAL,
                    PathType.MISC_POWER_ON_RESET,
                    PathType.MISC_REPEAT_POINT,
                    PathType.MISC_WATCHDOG,
                    PathType.AFTER_PATH,
                };
            }
        }
    }
}
