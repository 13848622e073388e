/*
 * Compiles a ReadChannel statement whose result goes into one variable (OpL alone) or into a pair
 * of variables (OpH and OpL). collectInformation registers the operands with the operand service.
 * validate applies integer/short variable types with Bitwidth(8) to each operand that is present.
 * codegen emits M_QCI_ReadChannel with four arguments in the order high page, high register, low
 * page, low register. In both forms the low register is looked up, so OpL must resolve in the
 * register service.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionReadChannel : StepSystemFunction
    {
        /// <summary>
        /// Required target. On its own, its register name gets "h" and "l" suffixes in codegen.
        /// </summary>
        public Operand OpL { get; set; }
        /// <summary>
        /// Optional high-byte target. Its presence selects the two-operand form.
        /// </summary>
        public Operand OpH { get; set; }
        public override void collectInformation(System.IServiceProvider provider)
        {
            var operandSrv = provider.GetService<Services.IOperandService>();
            // Register these for Dependance-File.
            operandSrv.FindOperand(OpL);
            // OpL is always registered; OpH only when it is given.
            if (OpH != null)
                operandSrv.FindOperand(OpH);
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var F = ParameterRules.OfType(SymbolType.IntegerVariable, SymbolType.ShortVariable)
                    .Bitwidth(8);
            // Null operands are dropped before the rules run, so an omitted OpH adds no error.
            ParameterRules.Apply(F, new[] { OpH, OpL }.Where(o => o != null)).PopulateTo(ec);
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var registerSrv = provider.GetService<Services.IRegisterService>();

            var optionSrv = provider.GetService<Services.IOptionService>();
            Register regL;
            // Single form example: OpL with RegisterValue "x" yields page(xl), "xh", page(xl),
            // "xl".
            if (OpH == null) // Single
            {
                // Only the "l" register is looked up, so its page is passed for both the high and
                // the low half.
                regL = registerSrv.GetRegisterByName(OpL.RegisterValue + "l");
                return new NyasmCommand("M_QCI_ReadChannel",
                        CodegenHelper.AsExpression(regL.Page),
                        CodegenHelper.AsExpression(OpL.RegisterValue + "h"),
                        CodegenHelper.AsExpression(regL.Page),
                        CodegenHelper.AsExpression(OpL.RegisterValue + "l")
                        );
            }
            else
            {
                // Two-operand form: each operand names its own register, and each page comes from
                // that register's lookup.
                regL = registerSrv.GetRegisterByName(OpL.RegisterValue);
                var regH = registerSrv.GetRegisterByName(OpH.RegisterValue);
                return new NyasmCommand("M_QCI_ReadChannel",
                    CodegenHelper.AsExpression(regH.Page),
                    CodegenHelper.AsExpression(OpH.RegisterValue),
                    CodegenHelper.AsExpression(regL.Page),
                    CodegenHelper.AsExpression(OpL.RegisterValue)
                    );
            }
        }

        /// <summary>
        /// Interrupt path types in which ReadChannel is forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.Intr_T1SSR,
                    PathType.Intr_T1SSF,
                    PathType.Intr_T2SSR,
                    PathType.Intr_T2SSF,
                    PathType.Intr_IO0,
                    PathType.Intr_IO1,
                    PathType.Intr_ADL,
                    PathType.Intr_ADH
                };
            }
        }
    }
}
