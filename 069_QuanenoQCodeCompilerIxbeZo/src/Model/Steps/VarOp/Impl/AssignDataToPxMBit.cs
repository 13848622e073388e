/*
 * Compiles an assignment of 0 or 1 to a single bit of a port register pam to pfm into one
 * M_QCI_BitToPxmb macro call. It follows the same flow as the whole-port assignment, but the left
 * operand must be Bit-typed and its bit index is passed through. CollectInformation sets config
 * ids for both operands and resolves targetPort, so it must run before Validate, which checks the
 * port's pins and the 0 to 1 range, and before Codegen.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    // PxMb

    internal class AssignDataToPxMBit : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Stays Invalid until CollectInformation maps the register name to a port.
        /// </summary>
        private MicronPort targetPort = MicronPort.Invalid;

        /// <summary>
        /// Tested against the Bit operand's RegisterValue, so the port part of a bit reference must
        /// be exactly p, a letter a to f, m.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;

            var ae = (expr as AssignExpression);
            var lv = ae.Lhs;
            var rv = ae.Rhs;
            if (!(lv is SingleVariableExpression)) return false;
            if (!(rv is SingleVariableExpression)) return false;
            if ((rv as SingleVariableExpression).Op.Type != SymbolType.Number) return false;

            var target_op = (lv as SingleVariableExpression).Op;
            // Bit type, not Register, is what separates this command from the whole-port
            // assignment.
            if (target_op.Type != SymbolType.Bit) return false;

            return pxm.IsMatch(target_op.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ae = (ex as AssignExpression);
            return new AssignDataToPxMBit
            {
                TargetOp = (ae.Lhs as SingleVariableExpression).Op,
                SourceOp = (ae.Rhs as SingleVariableExpression).Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();

            // Both operands go through TempRegisterHelper and each config id it returns is set.
            var ios = (new[] { SourceOp, TargetOp })
                        .SelectMany(o => TempRegisterHelper.GetConfigId(o));

            foreach (var io in ios) config.Set(io);

            // Trimmed and lowercased before matching, e.g. PfM gives PortF.
            switch (TargetOp.RegisterValue.ToLower().Trim())
            {
                case "pam":
                    targetPort = MicronPort.PortA; break;
                case "pbm":
                    targetPort = MicronPort.PortB; break;
                case "pcm":
                    targetPort = MicronPort.PortC; break;
                case "pdm":
                    targetPort = MicronPort.PortD; break;
                case "pem":
                    targetPort = MicronPort.PortE; break;
                case "pfm":
                    targetPort = MicronPort.PortF; break;
            }
        }


        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var info = provider.GetService<IIxbeZoIoInfo>();
            // An error is added when no pin in the IO info service is on the target port.
            if (!info.Pins.Any(o => o.Port == targetPort)) ec.Add(TargetOp.Location, QCodeErrorId.UnsupportedIO, targetPort);

            // A bit accepts only the literals 0 and 1.
            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, 1)
                                , SourceOp
                                ).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Arguments are the port's string form with IO appended, the bit index from the target
            // operand, then the literal.
            return new NyasmCommand("M_QCI_BitToPxmb"
                                    , CodegenHelper.AsExpression(targetPort + "IO")
                                    , CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                                    , CodegenHelper.AsExpression(SourceOp.NumberValue)
                                    );
        }
    }
}
