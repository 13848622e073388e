/*
 * Turns an assignment of a numeral to one bit of a port register named pam through pfm into a
 * single assembly command. Supports screens the shape and CreateInstance copies the operands.
 * CollectInformation sets config ids and resolves targetPort, which Validate and Codegen then
 * read, so it must run first on the same instance. Codegen passes the port, the bit index held in
 * the target operand and the bit value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class AssignDataToPxMBit : IOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Same anchored, case-insensitive pattern as for whole ports; only the operand type tells
        /// the two commands apart.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

        #region IOperandCommand Members

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
                return false;
            if (!(rhs is SingleVariableExpression))
                return false;
            if ((rhs as SingleVariableExpression).Op.Type != SymbolType.Numeral)
                return false;

            var y = (lhs as SingleVariableExpression).Op;

            // A bit target such as one bit of pam has type HardwareRegisterBit; a whole-register
            // target fails here and is left to the whole-port command.
            if (y.Type != SymbolType.HardwareRegisterBit)
                return false;

            return pxm.IsMatch(y.RegisterValue);
        }

        /// <summary>
        /// Expects an expression that Supports accepted, since the casts are not checked.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var rt = new AssignDataToPxMBit();
            rt.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            rt.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;

            return rt;
        }

        /// <summary>
        /// Stays -1 when the register name matches none of the switch cases.
        /// </summary>
        MicronPort targetPort = (MicronPort)(-1);
        public void CollectInformation(IServiceProvider provider)
        {
            var conf = provider.GetService<IProgramConfigService>();
            var objs = new Operand[] { SourceOp, TargetOp };
            var config = objs.SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var c in config)
                conf.Set(c);

            switch (TargetOp.RegisterValue.ToLower().Trim())
            {
                case "pam":
                    targetPort = MicronPort.Pam;
                    break;

                case "pbm":
                    targetPort = MicronPort.Pbm;
                    break;

                case "pcm":
                    targetPort = MicronPort.Pcm;
                    break;

                case "pdm":
                    targetPort = MicronPort.Pdm;
                    break;

                case "pem":
                    targetPort = MicronPort.Pem;
                    break;

                case "pfm":
                    targetPort = MicronPort.Pfm;
                    break;
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioinf = provider.GetService<INY6IoInfo>();
            // Reports an error naming the port when no pin in the IO info belongs to it.
            if (!ioinf.Pins.Any(o => o.Port == targetPort))
                ec.Add(TargetOp.Location, QCodeErrorId.AssignPxmToAnInvalidPort, targetPort);

            // A single bit only holds 0 or 1, so a numeral of 2 adds an error to ec.
            ParameterRules.Apply(
                ParameterRules.Range(
                ParameterRules.OfType(SymbolType.Numeral),
                0, 1),
                SourceOp)
                .PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // For bit 3 of pbm set to 1, the operands are "PbmIO", the bit index 3 and the value
            // 1.
            return new NyasmCommand("M_QCI_BitToPxmb", CodegenHelper.AsExpression(targetPort.ToString() + "IO"), CodegenHelper.AsExpression(TargetOp.RegisterBitValue), CodegenHelper.AsExpression(SourceOp.NumberValue));
        }

        #endregion


    }
}
