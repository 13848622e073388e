/*
 * Gives the numeric code of the configured CPU: context.Config.IcBody is mapped to an integer by
 * TelteNixCpuSymbolMap.ToInteger. Only numeric evaluation is supported; expansion and ELF output
 * throw NotSupportedException, and the listing shows .cpu.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Service;

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class TelteNixCpuExpression : AbstractNumberExpression
    {

        public TelteNixCpuExpression(ISrcLoc srcLoc)
            : base(srcLoc)
        {
        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return new EvalResult(TelteNixCpuSymbolMap.ToInteger(context.Config.IcBody));
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            throw new System.NotSupportedException();
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            throw new System.NotSupportedException();
        }

        public override string ToListingString()
        {
            return ".cpu";
        }
    }
}
