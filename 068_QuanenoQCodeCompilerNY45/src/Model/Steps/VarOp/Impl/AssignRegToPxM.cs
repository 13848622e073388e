/*
 * Compiles an assignment of a REGISTER variable to a special function whose name is p, one letter
 * from a to f, then m (for example pam). Matching uses a pattern on the target name. Information
 * collection records a port value for some of those names and registers both operands with the
 * program configuration, including the interrupt side when ParentIsInterrupt is set. Validation
 * adds no errors. The emitted command carries the target name followed by the source register's
 * page and name.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRegToPxM : IOperandCommand, INY45OperandCommand
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Requires a SPECIAL_FUNCTION target whose name fits the pxm pattern and a single REGISTER
        /// variable as the source. Any other shape returns false.
        /// </summary>
        public Boolean Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var leftExpr = (expr as AssignExpression).Lhs;
            var rightExpr = (expr as AssignExpression).Rhs;

            if (!(leftExpr is SingleVariableExpression))
            {
                return false;
            }
            var target = (leftExpr as SingleVariableExpression).Op;
            if (target.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }
            if (!pxm.IsMatch(target.RegisterValue))
            {
                return false;
            }
            if (!(rightExpr is SingleVariableExpression))
            {
                return false;
            }
            return (rightExpr as SingleVariableExpression).Op.Type == Quaneno.QCode.Compiler.SymbolType.REGISTER;
        }

        /// <summary>
        /// The pattern matches the whole name ignoring case: pam, PBM and pfm pass, while pgm and
        /// pam1 do not.
        /// </summary>
        private Regex pxm = new Regex("^p[a-f]m$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Starts as MICRON_PORT_UNDEF and is only assigned in CollectInformation.
        /// </summary>
        private MicronPort port = MicronPort.MICRON_PORT_UNDEF;

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRegToPxM()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            // The switch compares exact lowercase strings and only handles pam and pbm. Every
            // other accepted name, such as pcm or PAM, keeps the undefined value.
            switch (TargetOp.RegisterValue)
            {
                case "pam":
                    port = MicronPort.PORT_A;
                    break;
                case "pbm":
                    port = MicronPort.PORT_B;
                    break;
            }

            var service = provider.GetService<IProgramConfig>();

            foreach (var it in new Operand[] { TargetOp, SourceOp })
            {
                TempRegisterHelper.SetConfigId(it, service);
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(it, service);
                }
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // no op
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();

            var reg0 = registerService.GetRegisterByName(SourceOp.RegisterValue);

            // The target is emitted by name only. The source register is emitted as its page
            // followed by its name.
            return new NyasmCommand("PxM_Ri", new INyasmExpression[]
            {
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(reg0.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            });
        }
    }
}
