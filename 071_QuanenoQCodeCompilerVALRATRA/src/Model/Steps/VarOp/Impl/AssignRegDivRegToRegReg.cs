/*
 * Matches an assignment of a binary expression of two registers of type REGISTER into a pair of
 * such registers and lowers it to one M_QCI_VarDivVar macro call in 4-bit mode. Supports checks
 * only the expression shape. CreateInstance copies the operands into a new instance,
 * CollectInformation registers their configuration ids, and Codegen turns the stored operands into
 * the macro call. Operand order is preserved end to end.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegDivRegToRegReg : IOperandCommand
    {
        public Operand TargetH { get; set; }
        public Operand TargetL { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            MultipleVariableExpression cm = (lhs as MultipleVariableExpression);

            // Exactly two targets are required, so First and Last below name the high and the low
            // result register.
            if (cm.Operands.Count() != 2)
            {
                return false;
            }

            if (cm.Operands.First().Type != SymbolType.REGISTER)
            {
                return false;
            }
            if (cm.Operands.Last().Type != SymbolType.REGISTER)
            {
                return false;
            }

            if (! (rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression binary = (rhs as IBinaryOperationExpression);
            // Only REGISTER-typed sources are accepted; 8-bit registers or numbers make Supports
            // return false.
            if (binary.Lhs.Type != SymbolType.REGISTER)
            {
                return false;
            }
            if (binary.Rhs.Type != SymbolType.REGISTER)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Assumes Supports accepted the expression; otherwise an as cast gives null and the access
        /// throws NullReferenceException. The left operand stays SourceOp1 and the right SourceOp2,
        /// so swapping them would change which register goes into which macro argument.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRegDivRegToRegReg
            {
                TargetH = (((ex as AssignExpression).Lhs as MultipleVariableExpression).Operands.First()),
                TargetL = (((ex as AssignExpression).Lhs as MultipleVariableExpression).Operands.Last()),
                SourceOp1 = (((ex as AssignExpression).Rhs as IBinaryOperationExpression).Lhs),
                SourceOp2 = (((ex as AssignExpression).Rhs as IBinaryOperationExpression).Rhs)
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // All four operands are flattened into their configuration ids, none or several per
            // operand, and each id is set on the shared program configuration.
            foreach (ConfigId id in (new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 })
                .SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pc.Set(id);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            IOptionService optionService = provider.GetService<IOptionService>();

            // Registers are looked up by their plain name with no suffix, unlike the 8-bit
            // variants; each result supplies the page emitted before that register's name.
            var ThInfo = registerService.GetRegisterByName(TargetH.RegisterValue);
            var TlInfo = registerService.GetRegisterByName(TargetL.RegisterValue);
            var reg1 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
            var reg2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            // Positional arguments: the 4-bit mode flag, then page and name for the high target,
            // the low target, the first source and the second source.
            return new NyasmCommand("M_QCI_VarDivVar",
                new INyasmExpression[]{FirmwareApi.Var4Bit,
                    ThInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetH.RegisterValue),
                    TlInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetL.RegisterValue),
                    reg1.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                    reg2.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp2.RegisterValue)});
        }
    }
}
