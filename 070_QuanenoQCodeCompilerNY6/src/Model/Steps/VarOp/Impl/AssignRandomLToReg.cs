/*
 * Compiles an assignment of the value randoml (any case) to a symbol into a 4-bit copy from
 * R_SYS_RANDOM on the system page. Supports checks the expression shape, and CreateInstance
 * captures the operands. CollectInformation records their config ids, Validate requires the
 * FixedRandomPage option, and Codegen emits the copy.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    internal class AssignRandomLToReg : IOperandCommand
    {
        public Operand TargetOp { get; set; }

        public Operand SourceOp { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            IExpression lhs = ((AssignExpression)expr).Lhs;
            IExpression rhs = ((AssignExpression)expr).Rhs;
            if (!(lhs is SingleVariableExpression)) return false;
            if (((SingleVariableExpression)lhs).Op.Type != SymbolType.Symbol) return false;
            if (!(rhs is SingleVariableExpression)) return false;
            Operand op = ((SingleVariableExpression)rhs).Op;
            if (op.Type != SymbolType.RegisterValue) return false;

            // Case-insensitive whole-string compare, so "RANDOML" matches and "randomlx" does not.
            return string.Compare("randoml", op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomLToReg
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
            IOperandService oSrv = provider.GetService<IOperandService>();

            IOptionService option = provider.GetService<IOptionService>();
            // Unlike the randomh variant, any value of the option passes; only a missing option is
            // reported.
            if (!option.IsOptionSet(OptionId.FixedRandomPage))
                ec.Add(SourceOp.Location, QCodeErrorId.Err426_OPT_FIX_PAGE_NEEDED_FOR_RANDOM);            
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {

            IRegisterService register = provider.GetService<IRegisterService>();
            IOptionService option = provider.GetService<IOptionService>();
            Register reg = register.GetRegisterByName(TargetOp.RegisterValue);
            // The target page is looked up by the target name as written. The source is
            // R_SYS_RANDOM at offset zero, and the last argument is a count of 1.
            return new NyasmCommand("M_QCI_VarToVar",
                                    FirmwareApi.Var4Bit,                     // sink bitmode
                                    reg.Page.AsExpression(),                               // sink page
                                    new NyasmIdentifierExpression(TargetOp.RegisterValue),   // sink reg
                                    new NyasmIdentifierExpression("SYS_PAGE"), // source page
                                    new NyasmIdentifierExpression("R_SYS_RANDOM"), // source reg
                                    1.AsExpression());
        }

    }
}
