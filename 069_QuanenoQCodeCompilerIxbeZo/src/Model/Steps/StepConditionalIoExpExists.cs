/*
 * Emits a conditional jump that takes the true path when an IO expander is present and otherwise
 * falls through to the false path. The optional ExpId is resolved in collectInformation, checked
 * in validate, and mapped to a hardware expander id in codegen. Without an ExpId, validate only
 * requires the expander feature to be enabled, and codegen passes 4 as the id. Each phase runs its
 * own work first and then defers to the base class.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepConditionalIoExpExists : StepConditionalBase
    {
        /// <summary>
        /// Optional. When it is null, validate checks only the global Enabled flag, and codegen
        /// uses the fixed id 4.
        /// </summary>
        public Operand ExpId { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService io = provider.GetService<IOperandService>();
            if (ExpId != null)
            {
                io.FindOperand(ExpId);
            }

            base.collectInformation(provider);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect error = provider.GetService<IErrorCollect>();
            IOperandService operandService = provider.GetService<IOperandService>();
            IIoExpanderService expService = provider.GetService<IIoExpanderService>();

            if (ExpId != null)
            {
                operandService.ValidateOperand(provider, ExpId);
                // The type check and the enabled check are separate ifs. A non-number operand
                // reports only the range error and never reaches IsEnabled.
                if (ExpId.Type != SymbolType.Number)
                {
                    error.Add(ExpId.Location, QCodeErrorId.ParameterOutOfRange, "0 ~ 3");
                }

                if (ExpId.Type == SymbolType.Number)
                {
                    int expId = ExpId.NumberValue;
                    if (!expService.IsEnabled(expId))
                    {
                        error.Add(Location, QCodeErrorId.OptionValueIsInvalid, $"IO Expander {expId}");
                    }
                }
            }
            else if (!expService.Enabled)
            {
                error.Add(Location, QCodeErrorId.OptionValueIsInvalid, "IO Expander");
            }

            base.validate(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IIoExpanderService exp = provider.GetService<IIoExpanderService>();
            // This default applies when ExpId is null. Otherwise a software id such as 1 is mapped
            // through GetHwExpId, which relies on validate having required a number.
            int expId = 4;
            if (ExpId != null)
            {
                expId = exp.GetHwExpId(ExpId.NumberValue);
            }

            NyasmCodeCollection codeCol = new NyasmCodeCollection();
            // jump to true path if exp exists
            codeCol.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpExpExist",
                    new NyasmExpressionCollection()
                        .Add(
                            FBG,
                            CodegenHelper.AsExpression(expId)
                        )
                        .Add(
                            TruePathLabel(
                                provider,
                                TruePath.Text)
                          )
                ));

            // false path
            codegenFalsePath(codeCol, provider);
            return codeCol;
        }
    }
}
