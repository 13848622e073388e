/*
 * Compiles "register = p<a–f>m" into M_QCI_PxmToVar. Supports accepts a temporary-register target
 * and a non-temporary source whose name matches pam to pfm. CollectInformation marks
 * register-derived config IDs and maps the source name to a MicronPort in sourcePort. Validate and
 * Codegen depend on that value, so it must run first. Validate requires at least one configured
 * I/O pin on that port, and Codegen names the port with an "IO" suffix.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    internal class AssignPxMToReg : IOperandCommand, INY4plusOperandCommand
    {
        /// <summary>
        /// The value -1 matches none of the named ports until CollectInformation assigns a real
        /// one.
        /// </summary>
        private MicronPort sourcePort = (MicronPort)(-1);
        /// <summary>
        /// Anchored at both ends and case-insensitive, so exactly "pam" to "pfm" in any letter case
        /// match, and "pgm" does not.
        /// </summary>
        private static Regex pxm = new Regex("^p[a-f]m$",RegexOptions.IgnoreCase);

        #region IOperandCommand メンバ

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            IExpression lhs = (expr as AssignExpression).Lhs;
            IExpression rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
            {
                return false;
            }

            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.TEMP_REGISTER)
            {
                return false;
            }

            if (!(rhs is SingleVariableExpression))
            {
                return false;
            }

            Operand opr = (rhs as SingleVariableExpression).Op;

            // The source must not be a temporary register, and it must have a name for the pattern
            // test. The null check keeps IsMatch from receiving null.
            if (opr.Type == SymbolType.TEMP_REGISTER || opr.RegisterValue == null)
            {
                return false;
            }

            return pxm.IsMatch(opr.RegisterValue);

        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            SingleVariableExpression lhs = (ex as AssignExpression).Lhs as SingleVariableExpression;
            SingleVariableExpression rhs = (ex as AssignExpression).Rhs as SingleVariableExpression;

            return new AssignPxMToReg()
            {
                TargetOp = lhs.Op,
                SourceOp = rhs.Op,
            };
        }

        public void CollectInformation(System.IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfigService>();

            foreach (var conf in new Operand[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                service.Set(conf);
            }

            // The name is lowercased before the switch, so "PBM" maps to PB. Any name outside the
            // six cases leaves sourcePort at -1.
            switch (SourceOp.RegisterValue.ToLower().Trim())
            {
                case "pam":
                    sourcePort = MicronPort.PA;
                    break;
                case "pbm":
                    sourcePort = MicronPort.PB;
                    break;
                case "pcm":
                    sourcePort = MicronPort.PC;
                    break;
                case "pdm":
                    sourcePort = MicronPort.PD;
                    break;
                case "pem":
                    sourcePort = MicronPort.PE;
                    break;
                case "pfm":
                    sourcePort = MicronPort.PF;
                    break;
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pinService = provider.GetService<IIxbeZoIoInfo>();
            // Passes only if some pin reported by the I/O info service belongs to the source port;
            // otherwise the port is named in the error.
            if (!pinService.Pins.Any(o => o.Port == sourcePort))
            {
                ec.Add(SourceOp.Location, QCodeErrorId.PortDoesNotHaveNewWavePinOpen, sourcePort);
            }
        }

        public INyasmCode Codegen(System.IServiceProvider provider)
        {

            // The first argument is the target register's identifier. The second is the port name
            // plus "IO"; for example, PC gives "PCIO".
            return new NyasmCommand("M_QCI_PxmToVar", new INyasmExpression[]
            {
                new NyasmIdentifierExpression( TargetOp.RegisterValue ),
                new NyasmIdentifierExpression(sourcePort.ToString()+"IO"),
            });
        }

        public Operand TargetOp
        {
            get;
            set;
        }

        public Operand SourceOp
        {
            get;
            set;
        }
        #endregion
    }
}
