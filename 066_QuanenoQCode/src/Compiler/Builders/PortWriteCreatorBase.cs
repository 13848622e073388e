/*
 * Recognises an assignment of an array to a port. It passes the port, the array and the resource
 * details that a PortOutputValueVisitor gathers from the array to the subclass's Create. TryCreate
 * returns false without building anything when the shape does not match.
 */
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    using Syntax.Steps;

    /// <summary>
    /// ポートへの書き込みステップを生成します。
    /// </summary>
    abstract class PortWriteCreatorBase : IVarAssignStepCreator
    {
        /// <summary>
        /// 生成処理の抽象メソッド。
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs">リソースを参照するための式</param>
        /// <param name="visitor">リソースの情報を保持する要素</param>
        /// <returns></returns>
        protected abstract IQCodeStep Create(PortToken lhs, IExpression rhs, PortOutputValueVisitor visitor);

        /// <summary>
        /// Every failed check returns false with step left null. First() throws instead when the
        /// node has no Operator child.
        /// </summary>
        public bool TryCreate(VarAssignStep node, out IQCodeStep step)
        {
            step = null;

            //代入演算子が=であること
            if (node.Children.OfType<Operator>().First().OperatorType != OperatorId.EQUAL)
                return false;

            //左項はポートトークンであること
            var operands = node.Expressions.ToList();

            // 左辺がポート右辺が配列でなければならないので、要素カウント2
            if (operands.Count != 2)
                return false;
            
            if (!(operands[0] is PrimitiveExpression))
                return false;

            // Only the kind of the right side is checked here; its contents are read only by the
            // visitor below.
            if (!(operands[1] is ArrayExpression))
                return false;

            var lhs = ((PrimitiveExpression)operands[0]).InnerToken as PortToken;

            if (lhs == null)
                return false;

            var array = operands[1];

            PortOutputValueVisitor resourceVisitor = new PortOutputValueVisitor();
            array.Accept(resourceVisitor);

            // Whatever Create returns is passed on with true, so a VarAssignStepHandlerBase
            // looping over its creators stops at this one.
            step = Create(lhs, array, resourceVisitor);

            return true;
        }
    }
}
