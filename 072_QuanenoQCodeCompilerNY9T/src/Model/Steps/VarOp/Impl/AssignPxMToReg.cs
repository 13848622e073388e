/*
 * Reads a whole p[a-f]m port system variable into a register and emits one Ri_PxM NYASM command.
 * Supports accepts only a REGISTER target and a SYSVAR source whose name matches the pattern, and
 * CreateInstance copies both operands. CollectInformation maps the source name to a MicronPort and
 * sets program configuration entries for both operands. Validate and Codegen read the port it
 * stored, so it must run before them.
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
    class AssignPxMToReg : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        /// <summary>
        /// This mirrors the PxM assignments with the sides swapped: the pattern test is applied
        /// last, to the right-hand operand's name.
        /// </summary>
        public bool Supports(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var ex = expr as AssignExpression;
            var lhs = ex.Lhs;
            var rhs = ex.Rhs;
            if (!(lhs is SingleVariableExpression))
                return false;

            var taos = (lhs as SingleVariableExpression).Op as NY9TOperand;

            if (taos == null)
                return false;

            if (taos.NY9TType != NY9TSymbolType.REGISTER)
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var saos = (rhs as SingleVariableExpression).Op as NY9TOperand;

            if (saos == null)
                return false;

            if (saos.NY9TType != NY9TSymbolType.SYSVAR)
                return false;

            return pxm.IsMatch(saos.RegisterValue);




        }

        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignPxMToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand
            };
        }


        /// <summary>
        /// Despite the name, this holds the port named by the source operand. It stays -1 until
        /// CollectInformation matches that name.
        /// </summary>
        MicronPort targetPort = (MicronPort)(-1);

        public void CollectInformation(IServiceProvider provider)
        {
            // The match ignores case, like the regex, so pbm and PBM both give PB.
            switch (SourceOp.RegisterValue.ToLower())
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

            // configure the micron
            var _config = provider.GetService<IProgramConfig>();

            // Gathers the config ids TempRegisterHelper yields for the target and then the source,
            // and passes each one to Set. An operand that yields none adds nothing, and an id
            // yielded twice is passed to Set twice.
            foreach (var __CID in new NY9TOperand[] { TargetOp, SourceOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                _config.Set(__CID);

            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

            // Uses the source location because the port comes from the right side.
            PxMUtility.validate(SourceOp.Location, ec, targetPort, provider);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {

            var _registers = provider.GetService<IRegisterService>();
            var _options = provider.GetService<IOptionService>();

            // Only the target is a register, so its page is the only one looked up. The port
            // operand is the enum name plus M, so PE gives PEM.
            var r = _registers.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("Ri_PxM",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(string.Format("{0}M", targetPort)));
        }
    }
}
