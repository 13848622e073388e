using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// PlayM that selects the melody by its index, read from one to four 4-bit registers (#MR@,
    /// #SMR@), instead of by a label. It emits the PlayM macro with the registers in the four
    /// page and register slots that the label form fills with the label and "no RAM".
    /// </summary>
    class StepSystemFunctionPlayMR : StepSystemFunctionPlayMBase
    {
        public StepSystemFunctionPlayMR(bool sMode)
            : base(sMode)
        {
        }

        public Operand Op1 { get; set; }

        public Operand Op2 { get; set; }

        public Operand Op3 { get; set; }

        public Operand Op4 { get; set; }

        /// <summary>
        /// The index registers are stepped on after each play.
        /// </summary>
        public bool AutoIncrement { get; set; }

        private IEnumerable<Operand> Operands
        {
            get { return new[] { Op1, Op2, Op3, Op4 }.Where(o => o != null); }
        }

        /// <summary>
        /// Sets the register PlayM flags of the thread the step runs in; a subroutine sets them for
        /// every thread that calls it.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var procSvc = provider.GetService<IProgramConfigService>();
            var operandSvc = provider.GetService<IOperandService>();

            base.collectInformation(provider);
            foreach (var op in Operands)
            {
                operandSvc.FindOperand(op);
            }

            var sub = FgPath as QCodeSubroutine;
            if (IsBg1 || (sub != null && sub.UsedInBg1))
            {
                procSvc.Set(SMode ? ConfigId.BG1_PLAYMS_R : ConfigId.BG1_PLAYM_R);
            }
            if (IsBg2 || (sub != null && sub.UsedInBg2))
            {
                procSvc.Set(SMode ? ConfigId.BG2_PLAYMS_R : ConfigId.BG2_PLAYM_R);
            }
            if ((sub == null && !IsBg1 && !IsBg2) || (sub != null && sub.UsedInFg))
            {
                procSvc.Set(SMode ? ConfigId.FG_PLAYMS_R : ConfigId.FG_PLAYM_R);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var operandSvc = provider.GetService<IOperandService>();
            foreach (var op in Operands)
            {
                operandSvc.ValidateOperand(op);
            }
            // Each index operand is a 4-bit register.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Register), Operands).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var args = new List<INyasmExpression> { FBG };
            foreach (var op in Operands)
            {
                args.Add(CodegenHelper.AsExpression(registerService.GetRegisterByName(op.RegisterValue).Page));
                args.Add(CodegenHelper.AsExpression(op.RegisterValue));
            }
            // Unused slots take "no RAM page" and "no RAM", so the flag is always the tenth
            // argument.
            while (args.Count < 9)
            {
                args.Add(FirmwareApi.RamPageNoUsed);
                args.Add(FirmwareApi.RamNoUsed);
            }
            args.Add(CodegenHelper.AsExpression(AutoIncrement ? 1 : 0));
            return new NyasmCommand(SMode ? "M_QCI_PlayMS" : "M_QCI_PlayM", args);
        }
    }
}
