/*
 * Recognizes a binary comparison whose left operand is a reserved word and whose right operand is
 * a number or identifier. Once those checks pass, TryCreate returns true whether or not a step was
 * made. It leaves step null when the operator has no ConditionalOpType, when the keyword has no
 * creator, or when the creator returns null. Creators come from GetCreatorImpl through a
 * per-instance cache, and a created step goes through BuildSubStep before being returned.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
{
    internal class ReservedCompareCreator : ConditionalStepCreatorBase
    {
        public ReservedCompareCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder) { }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;

            BinaryOperatorExpression bine = node.Expression as BinaryOperatorExpression;
            //演算子がだめならveto
            if (bine == null) return false;

            // Operands 0 and 1 are taken as the left and right sides of the comparison.
            var operands = bine.Expressions.ToList();
            PrimitiveExpression lhs = operands[0] as PrimitiveExpression;
            PrimitiveExpression rhs = operands[1] as PrimitiveExpression;

            //両辺プリミティブじゃないとだめぽ
            if (lhs == null) return false;
            if (rhs == null) return false;


            //左辺が予約語じゃないといかんです
            ReservedWordToken rt = lhs.InnerToken as ReservedWordToken;
            if (rt == null) return false;

            //右辺は数値 または 変数 これ以下はだめー変数は分かってないしリテラルは使わない
            IElement e = rhs.InnerToken;
            // The right side must be a NumberToken or an IdentifierToken. Any other token kind
            // returns false, so the node is not claimed.
            if (!(e is NumberToken) && !(e is IdentifierToken)) return false;



            // A null here means the binary operator has no ConditionalOpType, and that case still
            // returns true below with step null.
            ConditionalOpType? opType = StepCreatorUtil.ConvertToOpType(bine.Id);

            //opTypeに変換できないなら　もしくは opTypeを含まない比較演算子だったら　vetoしたい
            if (!opType.HasValue) return true;


            //ここまで来たらあとはこれ用のbuilderに任せるだけ  けど聞いたことにしたいので生成したstepを保持してvetoしとく
            IReservedCompareStepCreator creator = GetCreator(rt.Id);
            // No creator for this keyword still counts as handled: true with step null.
            if (creator == null)
            {
                //ごめん生成できないじゃ済まないので白旗を上げる
                return true;
            }

            StepConditionalBase bare = creator.Create(lhs, opType.Value, rhs);
            if (bare == null)
            {
                //ごめん生成できないじゃ済まないので白旗を上げる
                return true;
            }

            BuildSubStep(node, bare);
            step = bare;

            return true;
        }

        private interface IReservedCompareStepCreator
        {
            StepConditionalBase Create(PrimitiveExpression lhs, ConditionalOpType opType, PrimitiveExpression rhs);
        }


        private readonly Dictionary<ReservedWordId, IReservedCompareStepCreator> _cache = new Dictionary<ReservedWordId, IReservedCompareStepCreator>();

        private IReservedCompareStepCreator GetCreator(ReservedWordId keyword)
        {
            IReservedCompareStepCreator creator;
            if (_cache.TryGetValue(keyword, out creator)) return creator;

            creator = GetCreatorImpl(keyword);

            _cache[keyword] = creator;
            return creator;
        }

        /// <summary>
        /// The switch has only a default branch, so every keyword maps to null and the cache stores
        /// null for it. A keyword gets a creator only by adding a case here.
        /// </summary>
        private static IReservedCompareStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                default:
                    return null;
            }
        }
    }
}
