/*
 * Matches an assignment of a binary expression of two REGISTER-typed registers into a pair of such
 * registers and lowers it to one M_QCI_VarMulVar macro call in 4-bit mode. Supports only checks
 * the expression shape. CreateInstance stores the operands in a new instance. CollectInformation
 * records the configuration ids those operands need, and Codegen resolves each register's page and
 * emits the call.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegMulRegToRegReg : IOperandCommand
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

            // Exactly two targets are required, so First and Last are distinct positions: the high
            // and the low result register.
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

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression binary = (rhs as IBinaryOperationExpression);
            // Both sources must be REGISTER-typed, because Codegen looks up a page for each;
            // numbers or 8-bit registers on either side make Supports decline.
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
        /// Assumes Supports accepted the expression; the left source stays SourceOp1 and the right
        /// SourceOp2, matching the positional order of the emitted arguments.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var cm = (((ex as AssignExpression).Lhs) as MultipleVariableExpression);
            var binary = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
            return new AssignRegMulRegToRegReg
            {
                TargetH = (cm.Operands.First()),
                TargetL = (cm.Operands.Last()),
                SourceOp1 = (binary.Lhs),
                SourceOp2 = (binary.Rhs)
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // Each operand may contribute none or several configuration ids; SelectMany flattens
            // them and every id is set on the shared program configuration.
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

            // Registers are looked up under their plain name, with no "l" suffix as in the 8-bit
            // variants, and only the page of each result is used.
            var ThInfo = registerService.GetRegisterByName(TargetH.RegisterValue);
            var TlInfo = registerService.GetRegisterByName(TargetL.RegisterValue);
            var reg1 = registerService.GetRegisterByName(SourceOp1.RegisterValue);
            var reg2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            // Arguments: the 4-bit mode flag, then a page and name pair for the high target, the
            // low target, the first source and the second source.
            return new NyasmCommand("M_QCI_VarMulVar",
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
