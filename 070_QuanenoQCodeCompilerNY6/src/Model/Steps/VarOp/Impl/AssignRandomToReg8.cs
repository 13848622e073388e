/*
 * Compiles an assignment of the value random (any case) to an 8-bit register operand into an 8-bit
 * copy from R_SYS_RANDOM on the system page. Supports checks the shape, and CreateInstance
 * captures the operands. CollectInformation records config ids, Validate requires the
 * FixedRandomPage option, and Codegen emits the copy.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    internal class AssignRandomToReg8 : IOperandCommand
    {
        public Operand TargetOp { get; set; }

        public Operand SourceOp { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            IExpression lhs = ((AssignExpression)expr).Lhs;
            IExpression rhs = ((AssignExpression)expr).Rhs;
            if (!(lhs is SingleVariableExpression)) return false;
            // The target must be of type Register, while the 4-bit random variants require a
            // Symbol. Because of this, the same source names cannot route to both kinds of step.
            if (((SingleVariableExpression)lhs).Op.Type != SymbolType.Register) return false;
            if (!(rhs is SingleVariableExpression)) return false;
            Operand op = ((SingleVariableExpression)rhs).Op;
            if (op.Type != SymbolType.RegisterValue) return false;

            return string.Compare("random", op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomToReg8
                       {
                           TargetOp = ((((AssignExpression)ex).Lhs) as SingleVariableExpression).Op,
                           SourceOp = ((((AssignExpression)ex).Rhs) as SingleVariableExpression).Op
                       };
        }
        public void CollectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfigService>();
            foreach (var item in new Operand[] { SourceOp, TargetOp }.SelectMany((o) => o.GetConfigId()))
            {
                cfg.Set(item);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IOperandService oSrv = provider.GetService<IOperandService>();

            // Only a missing option is reported; its value is not checked here.
            if (!option.IsOptionSet(OptionId.FixedRandomPage))
                ec.Add(SourceOp.Location, QCodeErrorId.Err426_OPT_FIX_PAGE_NEEDED_FOR_RANDOM);
            
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {

            IRegisterService register = provider.GetService<IRegisterService>();
            IOptionService option = provider.GetService<IOptionService>();
            // The page is looked up under the name with "l" appended (target "x" looks up "xl"),
            // while the sink register argument below keeps the name as written.
            Register reg = register.GetRegisterByName(TargetOp.RegisterValue+"l");//convert to high low operand
            // Var8Bit mode with a count of 1 copies the whole 8-bit random value in one unit.
            return new NyasmCommand("M_QCI_VarToVar",
                                    FirmwareApi.Var8Bit,                     // sink bitmode
                                    reg.Page.AsExpression(),                               // sink page
                                    new NyasmIdentifierExpression(TargetOp.RegisterValue),   // sink reg
                                    new NyasmIdentifierExpression("SYS_PAGE"), // source page
                                    new NyasmIdentifierExpression("R_SYS_RANDOM"), // source reg
                                    1.AsExpression());
        }
    }
}
