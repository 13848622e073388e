/*
 * Compiles a read-channel step that stores its result into a high and a low 8-bit operand. With
 * only OpL given, its register name is a base to which "h" and "l" are appended; with OpH given,
 * both operands are used as named. collectInformation registers the operands with the operand
 * service, validate checks their type and width, and codegen emits M_QCI_ReadChannel with page and
 * name for each half.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Quaneno.QCode.Compiler.CodeGen.Nyasm;


    using Validators;

    using Services;
    using Quaneno.QCode.Compiler.Validators;


    internal class StepSystemFunctionReadChannel : StepSystemFunction {
        public Operand OpL { get; set; }
        public Operand OpH { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            IOperandService operandService = provider.GetService<IOperandService>();
            operandService.findOperand(this.OpL);

            // OpH is optional; OpL is always looked up.
            if (this.OpH != null)
                operandService.findOperand(this.OpH);
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IOptionService opts = provider.GetService<IOptionService>();

            // Each non-null operand must be memory or a register of 8-bit width; a missing OpH is
            // filtered out rather than reported.
            ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Mem, SymbolType.Register), 8), from o in new Operand[] { this.OpH, this.OpL }
                                                                                                  where o != null
                                                                                                  select o).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            IRegisterService regService = provider.GetService<IRegisterService>();
            IOptionService options = provider.GetService<IOptionService>();

            // Single-operand form: both halves take the page of the "l" register. Example: OpL
            // "ch" gives page, chh, page, chl, with the page looked up for chl.
            if (this.OpH == null) {
                Register reg = regService.GetRegisterByName(this.OpL.RegisterValue + "l");
                return new NyasmCommand("M_QCI_ReadChannel", new NyasmNumberExpression(reg.Page), new NyasmIdentifierExpression(this.OpL.RegisterValue + "h"), new NyasmNumberExpression(reg.Page), new NyasmIdentifierExpression(this.OpL.RegisterValue + "l"));
            } else {
                Register regL = regService.GetRegisterByName(this.OpL.RegisterValue);
                Register regH = regService.GetRegisterByName(this.OpH.RegisterValue);
                // Arguments go high before low, each preceded by its own register's page.
                return new NyasmCommand("M_QCI_ReadChannel", new NyasmNumberExpression(regH.Page), new NyasmIdentifierExpression(this.OpH.RegisterValue), new NyasmNumberExpression(regL.Page), new NyasmIdentifierExpression(this.OpL.RegisterValue));
            }
        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { 
                    PathType.WHEEL_PATH,
                    PathType.SHIFT_PATH,
                    PathType.WATCH_PATH,
                    PathType.DOUBLETAP_PATH,
                    PathType.LONGPRESS_PATH,
                    PathType.HOTKEY_EVENT};
            }
        }
    }
}
