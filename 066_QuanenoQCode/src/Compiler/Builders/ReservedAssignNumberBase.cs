/*
 * Recognises assignments of a number literal to a reserved word. Integer literals go to
 * AssignNumber and floating literals go to AssignFloating; a subclass supplies both.
 */
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// 予約語に数値を代入する命令を生成します。
    /// </summary>
    abstract class ReservedAssignNumberBase : IVarAssignStepCreator
    {
        /// <summary>
        /// 生成処理の抽象メソッド。
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        protected abstract IQCodeStep AssignNumber(ReservedWordToken lhs, NumberToken rhs);

        protected abstract IQCodeStep AssignFloating(ReservedWordToken lhs, FloatNumberToken rhs);

        /// <summary>
        /// Only primitive expressions are kept before counting. An assignment whose right side is
        /// any compound expression therefore leaves a single token and fails the count check.
        /// First() throws when the node has no Operator child.
        /// </summary>
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            //代入演算子が=であること
            if (node.Children.OfType<Operator>().First().OperatorType != OperatorId.EQUAL)
                return false;

            //左項は予約語に代入するコマンドであること
            //右項は整数値であること
            var children = node.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).ToList();

            // 左辺がレジスタ右辺が値でなければならないので、要素カウント2
            if (children.Count != 2)
                return false;

            //プリミティブ式であることを確認
            var lhs = children[0] as ReservedWordToken;
            if (lhs == null)
                return false;

            // INumberTokenを継承していれば整数値、浮動小数点数の区別なく受け入れるが、
            // 命令に実引数を格納するときに整数値か浮動小数点数で分岐
            var rhs = children[1] as INumberToken;
            if (rhs == null)
                return false;

            // An INumberToken that is neither a NumberToken nor a FloatNumberToken returns false
            // with step left null.
            if (rhs is NumberToken)
                step = AssignNumber(lhs, (NumberToken)rhs);
            else if (rhs is FloatNumberToken)
                step = AssignFloating(lhs, (FloatNumberToken)rhs);
            else
                return false;

            return true;
        }
    }
}
