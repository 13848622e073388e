/*
 * Builds the system function that sends data over SPI. It keeps an ordered list of operands and an
 * optional address operand. collectInformation resolves each of them through the operand service.
 * validate checks SPI support and the SPI option, then applies the parameter rules to the
 * operands. codegen emits M_QCI_SpiTx with the address and then with immediate or register
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using ParameterRules = Quaneno.QCode.Compiler.Validators.ParameterRules;

    internal class StepSystemFunctionSpiTx : StepSystemFunction
    {
        /// <summary>
        /// Operands run from highest to lowest. For example, AddLowerOperand(a),
        /// AddHigherOperand(b), AddLowerOperand(c) gives [b, a, c].
        /// </summary>
        private List<Operand> ops = new List<Operand> ();
        public Operand Address { get; set; }
        public void AddLowerOperand (Operand op)
        {
            ops.Add (op);
        }
        public void AddHigherOperand (Operand op)
        {
            // Inserting at index 0 puts each new higher operand before all earlier ones.
            ops.Insert (0, op);
        }
        public override void collectInformation (IServiceProvider provider)
        {
            var operand = provider.GetService<IOperandService>();
            // FindOperand resolves each operand in place. Its result is not kept.
            ops.ForEach (o => operand.FindOperand (o));
            if (Address != null) {
                operand.FindOperand (Address);
            }
        }
        public override void validate (IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // Unlike stop and wait, this step has no project-config check. Only chip support and
            // the option are tested.
            if (!optionService.Body.Supports (HardwareFunction.SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_NOT_SUPPORTED);
            } else if (!optionService.IsOptionSet (OptionId.OPT_SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_DISABLED, OptionId.OPT_SPI.QcText());
            }
            // The rules allow either exactly one immediate value from 0 to 255, or register and
            // inline-register operands. The result is limited by BitsMax with 8. Any rule failures
            // go into the collector.
            ParameterRules.Apply (
                ParameterRules.BitsMax (
                    ParameterRules.OfType (
                        ParameterRules.Or (
                            ParameterRules.Range (
                                ParameterRules.ExactOne (
                                    ParameterRules.OfType (SymbolType.IMM_VALUE)
                                    ), 0, 255, "")),
                        SymbolType.IMM_REGISTER, SymbolType.IMM_REG_INLINE),
                    8),
                ops
            ).PopulateTo (ec);
        }

        public override INyasmCode codegen (IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var txParams = new List<INyasmExpression> ();
            if (Address == null) {
                // -1 is sent when there is no address. Otherwise the address operand's number is
                // used.
                txParams.Add (CodegenHelper.AsExpression (-1));
            } else {
                txParams.Add (CodegenHelper.AsExpression (Address.NumberValue));
            }
            // An empty list also passes All. First would then throw, so this branch needs at least
            // one operand.
            if (ops.All (o => o.Type == SymbolType.IMM_VALUE)) {
                // For the immediate form the firmware gets: no RAM page, the first value, then two
                // unused RAM slots.
                txParams.Add (FirmwareApi.RamPageNoUsed);
                txParams.Add (CodegenHelper.AsExpression (ops.First().NumberValue));
                txParams.Add (FirmwareApi.RamNoUsed);
                txParams.Add (FirmwareApi.RamNoUsed);
            } else {
                // Operands are emitted in list order, highest first. Immediates and other types in
                // a mixed list match no case and add nothing.
                foreach (var op in ops) {
                    switch (op.Type) {
                    case SymbolType.IMM_REGISTER:
                        var regInfo = registerService.GetRegisterByName (op.RegisterValue);
                        txParams.Add (CodegenHelper.AsExpression (regInfo.Page));
                        txParams.Add (CodegenHelper.AsExpression (op.RegisterValue));
                        break;
                    case SymbolType.IMM_REG_INLINE:
                        // An inline pair named x expands to the page of xl, then xl, then the page
                        // of xh, then xh. The low half comes first.
                        var rpL = registerService.GetRegisterByName (op.RegisterValue + "l");
                        var rpH = registerService.GetRegisterByName (op.RegisterValue + "h");
                        txParams.Add (CodegenHelper.AsExpression (rpL.Page));
                        txParams.Add (CodegenHelper.AsExpression (op.RegisterValue + "l"));
                        txParams.Add (CodegenHelper.AsExpression (rpH.Page));
                        txParams.Add (CodegenHelper.AsExpression (op.RegisterValue + "h"));
                        break;
                    }
                }
            }
            return new NyasmCommand ("M_QCI_SpiTx", txParams);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] {
                    PathType.SLIDER_PATH,
                    PathType.MULTI_PATH,
                    PathType.AND_PATH,
                    PathType.OR_PATH,
                    PathType.WHILE_PATH,
                    PathType.IFTRUE_PATH,
                    PathType.IFFALSE_PATH,
                    PathType.CSR_PATH
                };
            }
        }
    }
}
