/*
 * Compiles an assignment of a 4-bit register into a port mode special register, pam through pfm.
 * Supports matches the target name, CreateInstance captures both operands, and CollectInformation
 * sets the operands' config ids and resolves the port letter into targetPort. Validate then checks
 * that the I/O info has a pin on that port and that the source is 4-bit, and Codegen names the
 * port in the emitted command. Both depend on CollectInformation running first.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegToPxM : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }
        /// <summary>
        /// Anchored and case-insensitive: exactly p, one letter from a to f, then m, so pam through
        /// pfm in any case.
        /// </summary>
        static Regex pxm = new Regex("^p[a-f]m$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The source only needs to be a non-constant single variable; its 4-bit type is enforced
        /// in Validate.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (expr is AssignExpression == false) { return false; }

            var op1 = (expr as AssignExpression).Lhs;
            var op2 = (expr as AssignExpression).Rhs;
            if (op1 is SingleVariableExpression == false) { return false; }

            if (op2 is SingleVariableExpression == false) { return false; }
            if ((op2 as SingleVariableExpression).Op.Type == SymbolType.Constant) { return false; }

            Operand toOp = (op1 as SingleVariableExpression).Op;
            if (toOp.Type != SymbolType.SpecialRegister) { return false; }

            return pxm.IsMatch(toOp.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRegToPxM()
            {
                TargetOp = ((ex as AssignExpression).Lhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
            };
        }

        /// <summary>
        /// Stays Unknown until CollectInformation maps the target name to a port.
        /// </summary>
        MicronPort targetPort = MicronPort.Unknown;
        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();

            foreach (ConfigId confId in new[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pcs.Set(confId);

            }

            // Lowercasing lets the switch match names that Supports accepted ignoring case. Since
            // the regex allows only a to f, every accepted name hits one of the cases.
            var op = TargetOp.RegisterValue.ToLower().Trim();
            switch (op)
            {
                case "pam":
                    this.targetPort = MicronPort.PortA;
                    break;
                case "pbm":
                    this.targetPort = MicronPort.PortB;
                    break;
                case "pcm":
                    this.targetPort = MicronPort.PortC;
                    break;
                case "pdm":
                    this.targetPort = MicronPort.PortD;
                    break;
                case "pem":
                    this.targetPort = MicronPort.PortE;
                    break;
                case "pfm":
                    this.targetPort = MicronPort.PortF;
                    break;
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IIxbeZoIoInfo ioInfo = provider.GetService<IIxbeZoIoInfo>();
            // Reports an error when no pin in the I/O info belongs to the target port, passing the
            // port as the message argument.
            if (ioInfo.Pins.Any(o => o.Port == this.targetPort) == false)
            {
                ec.Add(TargetOp.Location, QCodeErrorId.IO_NoIOPortForStatement_, this.targetPort);
            }

            // The source must be a 4-bit register, checked with the shared type rule.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.RegisterBit4), new[] { SourceOp }).PopulateTo(ec);
        }
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The first argument is the port enum name followed by IO, so PortC becomes PortCIO;
            // the second is the source register name.
            return new NyasmCommand("M_QCI_VarToPxm", CodegenHelper.AsExpression(this.targetPort.ToString() + "IO"), CodegenHelper.AsExpression(SourceOp.RegisterValue));
        }
    }
}
