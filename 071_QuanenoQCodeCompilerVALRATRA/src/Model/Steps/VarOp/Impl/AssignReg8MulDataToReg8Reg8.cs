/*
 * Matches an assignment whose target is two 8-bit registers and whose value is a binary expression
 * of one 8-bit register and one number, and lowers it to a single M_QCI_VarMulDat macro call in
 * 8-bit mode. Supports only inspects the expression shape and does not read the properties.
 * CreateInstance returns a new instance holding the four operands, and CollectInformation and
 * Codegen read them from that instance.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignReg8MulDataToReg8Reg8 : IOperandCommand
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

            // Exactly two targets are required, so First and Last below are two different
            // positions: the high and the low result register.
            if (cm.Operands.Count() != 2)
            {
                return false;
            }

            if (cm.Operands.First().Type != SymbolType.REGISTER8)
            {
                return false;
            }
            if (cm.Operands.Last().Type != SymbolType.REGISTER8)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }

            IBinaryOperationExpression binary = (rhs as IBinaryOperationExpression);
            // Either order is accepted, register then number or number then register; two
            // registers or two numbers fall through to false.
            if ((binary.Lhs.Type == SymbolType.REGISTER8 && binary.Rhs.Type == SymbolType.Number) ||
                (binary.Lhs.Type == SymbolType.Number && binary.Rhs.Type == SymbolType.REGISTER8))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assumes Supports returned true for the same expression; otherwise an as cast yields null
        /// and the property access throws NullReferenceException.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var cm = (((ex as AssignExpression).Lhs) as MultipleVariableExpression);
            var binary = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);

            // Normalises the order so that Codegen can read SourceOp1.RegisterValue and
            // SourceOp2.NumberValue without checking types: number-then-register input is swapped
            // so the register lands in SourceOp1.
            if (binary.Lhs.Type == SymbolType.REGISTER8)
            {
                return new AssignReg8MulDataToReg8Reg8
                {
                    TargetH = cm.Operands.First(),
                    TargetL = cm.Operands.Last(),
                    SourceOp1 = binary.Lhs,
                    SourceOp2 = binary.Rhs
                };
            }
            return new AssignReg8MulDataToReg8Reg8
            {
                TargetH = cm.Operands.First(),
                TargetL = cm.Operands.Last(),
                SourceOp1 = binary.Rhs,
                SourceOp2 = binary.Lhs
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfig pc = provider.GetService<IProgramConfig>();

            // SelectMany flattens the ids of all four operands, the number included, and each id
            // is set on the shared program configuration.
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

            // Register entries are looked up under the name with "l" appended, so a register value
            // X resolves to the entry Xl; only that entry's page is used, while the emitted
            // identifier keeps the plain name.
            var ThInfo = registerService.GetRegisterByName(TargetH.RegisterValue + "l");
            var TlInfo = registerService.GetRegisterByName(TargetL.RegisterValue + "l");
            var reg1 = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // Arguments are positional: the 8-bit mode flag, page and name for the high target,
            // the low target and the register source, then the number as a literal.
            return new NyasmCommand("M_QCI_VarMulDat",
                new INyasmExpression[]{FirmwareApi.Var8Bit,
                    ThInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetH.RegisterValue),
                    TlInfo.Page.AsExpression(),
                    new NyasmIdentifierExpression(TargetL.RegisterValue),
                    reg1.Page.AsExpression(),
                    new NyasmIdentifierExpression(SourceOp1.RegisterValue),
                    SourceOp2.NumberValue.AsExpression()});
        }
    }
}
