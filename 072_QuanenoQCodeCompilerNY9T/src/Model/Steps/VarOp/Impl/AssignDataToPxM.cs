/*
 * Handles an assignment whose left side is a port system variable whose name matches p[a-f]m and
 * whose right side is a number, and turns it into one PxM_Data NYASM command. Supports only
 * inspects the expression. CreateInstance copies both operands into a fresh instance, and
 * CollectInformation maps the target name to a MicronPort. Validate and Codegen both read that
 * port, so CollectInformation has to run first on the same instance.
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
    class AssignDataToPxM : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        /// <summary>
        /// The checks return false at the first mismatch, so a null operand or a side that is not a
        /// single variable never reaches a later member access. A target named PAM still passes the
        /// pattern test because the regex ignores case.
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

            if (taos.NY9TType != NY9TSymbolType.SYSVAR)
                return false;

            if (!pxm.IsMatch(taos.RegisterValue))
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var saos = (rhs as SingleVariableExpression).Op as NY9TOperand;

            if (saos == null)
                return false;

            // Checks the general symbol type, not NY9TType, so any number operand is accepted
            // here and the range is left to Validate.
            return saos.Type == SymbolType.NUMBER;




        }

        /// <summary>
        /// The pattern is anchored at both ends, so only three-character names such as pam or PFM
        /// match; pam1 or xpam do not.
        /// </summary>
        static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);
        /// <summary>
        /// This assumes Supports already returned true for ex. Otherwise an as-cast yields null and
        /// the following member access throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignDataToPxM()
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
            // Lowercasing lets one case list cover any casing the regex accepted, so PCM becomes
            // pcm and sets PC. A name outside these six leaves the field at -1.
            switch (TargetOp.RegisterValue.ToLower())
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
            PxMUtility.validate(TargetOp.Location, ec, targetPort, provider);

            // Builds a NUMBER type rule wrapped in a 0 to 15 range, applies it to SourceOp and
            // adds the results to ec.
            ParameterRules.Range(
            ParameterRules.OfType(SymbolType.NUMBER),
            0, 15).Apply(SourceOp).PopulateTo(ec);
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {

            // The port operand is the enum name with m appended, so PC gives PCm. The source
            // number follows it.
            return new NyasmCommand("PxM_Data",
                CodegenHelper.AsExpression(string.Format("{0}m", targetPort)),
                CodegenHelper.AsExpression(SourceOp.NumberValue));
        }
    }
}
