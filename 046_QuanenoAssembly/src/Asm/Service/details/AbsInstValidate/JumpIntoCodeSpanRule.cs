/*
 * Per-instruction check that warns with W32798 when a jmp with exactly one operand expression
 * targets an address the code-span service does not allow from the current section. The operand is
 * first turned into an ELF expression through the context. If that evaluation does not succeed,
 * nothing is reported, and every other mnemonic or operand count passes silently.
 */
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Service;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    ///<summary>
    ///針對是否跳至反白區域進行檢查
    ///</summary>
    internal class JumpIntoCodeSpanRule : IAbsInstValidateRule
    {
        IAssemblingContext context;

        public JumpIntoCodeSpanRule(IAssemblingContext context)
        {
            this.context = context;
        }

        public void Finish()
        {
        }

        public void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (inst.Mnemonic.Equals("jmp", System.StringComparison.OrdinalIgnoreCase) == false)
                return;
            if (expressions.Length != 1)
                return;

            var service = context.ServiceProvider.GetService<ICodeSpanService>();
            var elfExpr = expressions[0].GetElfExpr(context);
            var secidx = context.BinfileGenerator.GetSectionIndex();
            // The span check uses the section index of the section currently being generated and a
            // one-word jump width.
            if (elfExpr.Success && service.IsAllowJmp(context.ServiceProvider, secidx, elfExpr.Expr, WordLength.Word) == false)
            {
                context.AddMessage(srcLoc, MessageCode.W32798);
            }
        }
    }
}
