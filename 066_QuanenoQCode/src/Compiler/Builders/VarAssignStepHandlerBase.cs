/*
 * Chain handler for assignment steps. It tries the subclass's assignment creators in order and
 * returns the first step one of them produces. Otherwise it returns null so the next handler in
 * the chain can try.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// 代入ステップに対応するステップを生成するハンドラのベースクラスです。
    /// </summary>
    abstract class VarAssignStepHandlerBase : StepCreateHandler
    {
        private IVarAssignStepCreator[] _creators;

        /// <summary>
        /// 代入命令ステップから、コンパイルモデルのステップを生成するためのビルダー群を返します。
        /// </summary>
        /// <returns></returns>
        protected abstract IVarAssignStepCreator[] GetCreators();

        /// <summary>
        /// 代入命令ステップから、コンパイルモデルのステップを生成するためのビルダー群への参照を返します。
        /// </summary>
        private IVarAssignStepCreator[] Creators
        {
            // GetCreators runs on first access and its array is reused afterwards.
            get
            {
                if (_creators == null)
                {
                    _creators = GetCreators();
                }
                return _creators;
            }
        }

        protected sealed override IQCodeStep CreateStep(IStep node)
        {
            if (!(node is VarAssignStep))
                return null;

            var assignStep = (VarAssignStep)node;
            return CreateAssignStep(assignStep);
        }

        /// <summary>
        /// 代入命令のステップから、コンパイルモデルのステップを生成します。
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private IQCodeStep CreateAssignStep(VarAssignStep node)
        {
            // The first creator whose TryCreate returns true ends the loop, so array order decides
            // precedence between creators that accept the same assignment.
            foreach (var creator in Creators)
            {
                IQCodeStep step;
                if (creator.TryCreate(node, out step))
                {
                    return step;
                }
            }
            return null;
        }
    }
}
