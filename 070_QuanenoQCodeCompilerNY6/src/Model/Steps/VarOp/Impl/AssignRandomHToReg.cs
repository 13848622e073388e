/*
 * Compiles an assignment of the value randomh (any case) to a symbol into a 4-bit
 * variable-to-variable copy out of the system page. Supports checks the expression shape, and
 * CreateInstance captures both operands. CollectInformation records the config ids of both
 * operands. Validate checks the FixedRandomPage option, and Codegen emits the copy. No state is
 * kept beyond the two operands.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    internal class AssignRandomHToReg : IOperandCommand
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


            // Case-insensitive whole-string compare: "RandomH" matches, "randomh2" does not.
            return string.Compare("randomh", op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomHToReg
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

            // Without the FixedRandomPage option, error 426 is reported. When the option is set, a
            // value of 15 or less gives error 427 instead, so only values above 15 pass. The two
            // errors are never both reported.
            if (!option.IsOptionSet(OptionId.FixedRandomPage))
                ec.Add(SourceOp.Location, QCodeErrorId.Err426_OPT_FIX_PAGE_NEEDED_FOR_RANDOM);
            else
                if ((int)option.GetValue(OptionId.FixedRandomPage) <= 15)
                    ec.Add(SourceOp.Location, QCodeErrorId.Err427_OPT_FIX_PAGE_ONLY_FIRST_PAGE);


        }

        public INyasmCode Codegen(IServiceProvider provider)
        {

            IRegisterService register = provider.GetService<IRegisterService>();
            IOptionService option = provider.GetService<IOptionService>();
            Register reg = register.GetRegisterByName(TargetOp.RegisterValue);
            // Copies one 4-bit value into the target. The source is the register one past
            // R_SYS_RANDOM on SYS_PAGE, while the randoml variant reads R_SYS_RANDOM itself.
            return new NyasmCommand("M_QCI_VarToVar",
                                    FirmwareApi.Var4Bit,                     // sink bitmode
                                    reg.Page.AsExpression(),                               // sink page
                                    new NyasmIdentifierExpression(TargetOp.RegisterValue),   // sink reg
                                    new NyasmIdentifierExpression("SYS_PAGE"), // source page
                                    new NyasmAddExpression("R_SYS_RANDOM".AsExpression(), 1.AsExpression()), // source reg
                                    1.AsExpression());
        }
    }
}
