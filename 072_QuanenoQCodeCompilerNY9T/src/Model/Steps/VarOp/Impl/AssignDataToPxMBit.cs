/*
 * Handles assigning a number to a single bit of a p[a-f]m port system variable, and emits one of
 * two NYASM commands depending on that number. Supports requires a SYSVAR_BIT target and a source
 * whose NY9TType is NUMBER. CreateInstance copies both operands into a new instance.
 * CollectInformation turns the target name into a MicronPort that Validate and Codegen read, so it
 * must run before them. The bit position comes from the target's RegisterBitValue.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignDataToPxMBit : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        /// <summary>
        /// Unlike the whole-port assignment, the source check here uses NY9TType rather than the
        /// general symbol type. Only operands the NY9T layer marks as NUMBER qualify.
        /// </summary>
        public bool Supports(Quaneno.QCode.Compiler.Model.IExpression ex)
        {
            if (!(ex is AssignExpression))
                return false;

            var _ex = ex as AssignExpression;
            var lhs = _ex.Lhs;
            var rhs = _ex.Rhs;
            if (!(lhs is SingleVariableExpression))
                return false;

            var taos = (lhs as SingleVariableExpression).Op as NY9TOperand;

            if (taos == null)
                return false;

            if (taos.NY9TType != NY9TSymbolType.SYSVAR_BIT)
                return false;

            if (!pxm.IsMatch(taos.RegisterValue))
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var saos = (rhs as SingleVariableExpression).Op as NY9TOperand;

            if (saos == null)
                return false;

            if (saos.NY9TType != NY9TSymbolType.NUMBER)
                return false;

            return true;




        }

        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignDataToPxMBit()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand
            };
        }


        /// <summary>
        /// Holds -1 until CollectInformation recognises the target name.
        /// </summary>
        MicronPort targetPort = (MicronPort)(-1);

        public void CollectInformation(IServiceProvider provider)
        {
            switch(TargetOp.RegisterValue.ToLower())
            {
                case "pam":
                    targetPort = MicronPort.PA;
                    break;
                case "pbm":
                    targetPort = MicronPort.PB;
                    break;
                case "pcm":
                    targetPort = MicronPort.PC;
                    break;
                case "pdm":
                    targetPort = MicronPort.PD;
                    break;
                case "pem":
                    targetPort = MicronPort.PE;
                    break;
                case "pfm":
                    targetPort = MicronPort.PF;
                    break;
            }

        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The target's location is passed because the port comes from the left side.
            PxMUtility.validate(TargetOp.Location, ec, targetPort, provider);

            // Limits the source to 0 or 1, the two values Codegen maps to distinct commands.
            ParameterRules.Range(
            ParameterRules.OfType(SymbolType.NUMBER),
            0, 1).Apply(SourceOp).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Zero selects PxM@n_0 and every other value selects PxM@n_1. So 1 gives PxM@n_1, and
            // 7 would also give PxM@n_1; only Validate's report marks it. Both forms pass the port
            // as the enum name plus M, such as PAM, followed by the bit index.
            if (SourceOp.NumberValue == 0)
                return new NyasmCommand("PxM@n_0",
                    CodegenHelper.AsExpression(string.Format("{0}M", targetPort)),
                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                    );
            else
                return new NyasmCommand("PxM@n_1",
                    CodegenHelper.AsExpression(string.Format("{0}M", targetPort)),
                    CodegenHelper.AsExpression(TargetOp.RegisterBitValue)
                    );
        }
    }
}
