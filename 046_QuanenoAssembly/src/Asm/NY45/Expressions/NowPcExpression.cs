/*
 * Gives "$" its value by defining a hidden label, ".P" plus a counter, where it is evaluated, then
 * resolving a symbol reference to that label. The counter is static, so every instance shares it,
 * and each numeric evaluation takes the next number. Reset sets the counter back to zero, so later
 * evaluations reuse the same names. GetElfExpr depends on the reference stored by the last numeric
 * evaluation.
 */
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Expressions;

using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Service;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.Core;
using System;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class NowPcExpression : IExpression
    {
        private static int _labelCount = 0;
        private SymbolExpression _lastSymExpr = null;

        public NowPcExpression(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        public ISrcLoc Location { get; set; }

        public static void Reset()
        {
            _labelCount = 0;
        }

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            return new EvalResult(true);
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            // The family check applies only when the mask ROM is an IMicronMaskRom. For any other
            // type the cast yields null and evaluation continues.
            var maskrom = context.Config.GetMaskRom() as IMicronMaskRom;
            if (maskrom != null)
            {
                // The current-address operator is rejected on NY8S and IxbeZo.
                if (maskrom.Family == ChipFamily.NY8S || maskrom.Family == ChipFamily.IxbeZo)
                {
                    var result = new EvalResult();
                    result.SetMessage(MessageCode.E13023);
                    return result;
                }
            }

            // This is a post-increment: with the counter at 0 it builds ".P0" and leaves the
            // counter at 1.
            var label = String.Format(".P{0}", _labelCount++);
            ISymbol symbol;
            // If a label with this name already exists, it is reused instead of being defined
            // again.
            if (!context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(context.ServiceProvider, label, out symbol))
            {
                var cachedWriter = context.ListingWriter;
                // The listing writer is swapped out during the definition and restored afterwards,
                // so the hidden label prints nothing.
                context.ListingWriter = new EmptyListingWriter(null);
                context.DoStatement(new DefineLabelStatement(Location, label));
                context.ListingWriter = cachedWriter;
            }

            _lastSymExpr = new SymbolExpression(Location, label);
            return _lastSymExpr.EvalAsNumber(context);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            var result = new EvalResult();
            result.SetMessage(MessageCode.E11261);
            return result;
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            return this;
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            // Without a linker, the current ROM address is emitted directly as a resolved number.
            if (context.Config.NoLinker)
            {
                return new ElfExpr(new NumberExpr(context.GetCurrentPc().RomAddress), true);
            }

            if (_lastSymExpr != null)
            {
                return _lastSymExpr.GetElfExpr(context);
            }

            // This is reached when no numeric evaluation has run on this instance.
            return new ElfExpr(new NumberExpr(0), true);
        }

        public string ToListingString()
        {
            return "$";
        }
    }
}
