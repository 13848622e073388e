using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Reads the low-voltage detector state into one variable (M_QCI_LVDRead page, register).
    /// Allowed only on bodies with LVD hardware; marks LVD as used so the LVD collector emits the
    /// detector support code.
    /// </summary>
    internal class StepOpLvd : StepSystemFunction
    {
        public Operand Operand { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IOperandService>().FindOperand(Operand);
            provider.GetService<IProgramConfigService>().Set(ConfigId.LVD);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var opt = provider.GetService<IOptionService>();
            var o = provider.GetService<IOperandService>();

            if (opt.Body != null && !opt.Body.Supports(HardwareFunction.LVD))
            {
                ec.Add(Location, QCodeErrorId.LVD_ONLY);
            }
            o.ValidateOperand(provider, Operand);

            // Codegen resolves one register and its page, so only a plain variable fits.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Variable), new Operand[] { Operand })
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var r = provider.GetService<IRegisterService>();
            var reg = r.GetRegisterByName(Operand.RegisterValue);
            return new NyasmCommand(FirmwareApi.LVDRead,
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(Operand.RegisterValue));
        }

        /// <summary>
        /// Reading the detector waits on the hardware, so it is kept out of the interrupt paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return forbiddenPathFor.Wdt; }
        }
    }
}
