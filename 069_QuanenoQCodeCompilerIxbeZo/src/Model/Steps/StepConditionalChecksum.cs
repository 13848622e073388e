/*
 * Conditional step that emits M_QCI_JmpChecksum, passing the checksum label name and the true
 * target, then appends the shared false-branch code. While information is collected it sets
 * ConfigId.CHECKSUM in the program configuration, so any program containing this step has that
 * option set. It declares NY4plus support and uses only the base target validation.
 */
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepConditionalChecksum : StepConditionalBase,INY4plusStep
    {
        #region INY4plusStep Members

        /// <summary>
        /// Always true.
        /// </summary>
        public bool SupportsNY4plus
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// The operands are FBG, the CodegenCommand.ChecksumLabelName label, then the true target's
        /// thread selector and label; TruePath must resolve or TruePathLabel throws.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();

            //===== ::JmpChecksum &fbg, @checksum, #TRUE_PATH ;
            codes.AddCode(new NyasmCommand("M_QCI_JmpChecksum", new NyasmExpressionCollection()
                                                                    .Add(FBG,
                                                                         CodegenHelper.AsExpression(
                                                                            CodegenCommand.ChecksumLabelName))
                                                                    .Add(TruePathLabel(provider, TruePath.Text))));

            codegenFalsePath(codes, provider);

            return codes;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            // The configuration is set each time such a step is processed.
            var configService = provider.GetService<IProgramConfigService>();

            configService.Set(ConfigId.CHECKSUM);
        }

        /// <summary>
        /// No checks beyond the base target validation.
        /// </summary>
        public override void validate(IServiceProvider provider)
        {
            base.validate(provider);
        }

        /// <summary>
        /// Same path types as the channel-used step.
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
                    PathType.AFTER_PATH
                };
            }
        }
    }
}
