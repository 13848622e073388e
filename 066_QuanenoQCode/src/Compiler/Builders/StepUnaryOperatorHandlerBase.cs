/*
 * Chain handler for unary-operator statements. It splits them into operations on a reserved system
 * variable and operations on a plain operand, and a subclass supplies both translations. A step of
 * another kind, or one whose expression is not a unary operator, yields null so the chain moves
 * on.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// 単項演算子
    /// </summary>
    abstract class StepUnaryOperatorHandlerBase : StepCreateHandler
    {
        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            if (!(node is VarUnaryOperatorStep))
                return null;
            var unaryStmt = (VarUnaryOperatorStep)node;

            //演算子は単項であること
            if (!(unaryStmt.Expression is UnaryOperatorExpression))
                return null;
            var unaryExpr = (UnaryOperatorExpression)unaryStmt.Expression;

            //予約語と一致しているか?
            var idKeyWordVisitor = new ReservedWordVisitor();
            unaryExpr.Accept(idKeyWordVisitor);

            // The reserved-word check runs on the whole unary expression before the primitive
            // check. A reserved word therefore takes precedence even when the operand is not a
            // bare primitive.
            if (idKeyWordVisitor.HasKeyword)
            {
                //システム変数に対する++,--演算
                return CreateSysVarUnary(idKeyWordVisitor.ReservedWord, unaryExpr);
            }

            //--aのようにプリミティブ式直下であることを期待
            if (!(unaryExpr.Expression is PrimitiveExpression))
                return null;

            // Only a primitive directly under the operator reaches CreateRegUnary; any other
            // operand returns null.
            var innerPrimitive = (PrimitiveExpression)unaryExpr.Expression;
            //レジスタに対する++、--演算
            return CreateRegUnary(unaryExpr, innerPrimitive);
        }

        /// <summary>
        /// システム変数に対する単項演算子のコマンドステップを生成します。
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="unary"></param>
        /// <returns></returns>
        protected abstract IQCodeStep CreateSysVarUnary(ReservedWordId keyword, UnaryOperatorExpression unary);

        /// <summary>
        /// レジスタに対する単項演算子のコマンドステップを生成します。
        /// </summary>
        /// <param name="unary"></param>
        /// <param name="innerPrimitive"></param>
        /// <returns></returns>
        protected abstract IQCodeStep CreateRegUnary(UnaryOperatorExpression unary, PrimitiveExpression innerPrimitive);
    }
}
