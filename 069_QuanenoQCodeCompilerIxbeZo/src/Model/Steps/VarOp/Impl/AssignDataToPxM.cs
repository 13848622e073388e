/*
 * Compiles an assignment of a number literal to a whole port register named pam to pfm into one
 * M_QCI_DatToPxm macro call. After Supports and CreateInstance, CollectInformation sets the config
 * ids of both operands and resolves the port letter into targetPort, which Validate and Codegen
 * then use. Validate reports the port as unsupported when no pin in the IO info lies on it, and
 * limits the literal to 0 to 15.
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
    // PxM

    internal class AssignDataToPxM : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Stays Invalid until CollectInformation maps the register name to a port.
        /// </summary>
        private MicronPort targetPort = MicronPort.Invalid;

        /// <summary>
        /// Anchored, so only a whole name of p, one letter a to f, then m matches in any case; pgm
        /// or xpam fail.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Needs a single number on the right and a single Register-typed operand on the left whose
        /// name matches pxm.
        /// </summary>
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
            if (target_op.Type != SymbolType.Register) return false;

            return pxm.IsMatch(target_op.RegisterValue);
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ae = (ex as AssignExpression);
            return new AssignDataToPxM
            {
                TargetOp = (ae.Lhs as SingleVariableExpression).Op,
                SourceOp = (ae.Rhs as SingleVariableExpression).Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();

            // Every config id that TempRegisterHelper yields for either operand is set, source
            // first.
            var ios = (new[] { SourceOp, TargetOp })
                        .SelectMany(o => TempRegisterHelper.GetConfigId(o));

            foreach (var io in ios) config.Set(io);

            // Lowercasing makes names the case-insensitive regex accepted land on a case, e.g. PCM
            // gives PortC.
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
            // The port is looked up among the pins of the IO info service; with no pin on it an
            // UnsupportedIO error is added at the target.
            if (!info.Pins.Any(o => o.Port == targetPort)) ec.Add(TargetOp.Location, QCodeErrorId.UnsupportedIO, targetPort);

            ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, 15)
                                , SourceOp
                                ).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The port is passed as its string form with io appended, followed by the literal.
            return new NyasmCommand("M_QCI_DatToPxm"
                                    , CodegenHelper.AsExpression(string.Format("{0}io", targetPort))
                                    , CodegenHelper.AsExpression(SourceOp.NumberValue)
                                    );
        }
    }
}
