/*
 * Chain of step handlers: each subclass tries to translate a syntax step, and a null result passes
 * the step on to the next handler.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// ステップ生成のチェインにおける、チェイン構造そのものを表します。
    /// </summary>
    abstract class StepCreateHandler : IStepCreateHandler
    {
        private StepCreateHandler next;

        /// <summary>
        /// QCode文法上のステップと、コンパイルモデルとしてのステップの対応を縮小します。
        /// </summary>
        protected abstract IQCodeStep CreateStep(IStep node);

        /// <summary>
        /// The first non-null result along the chain wins; null means that no handler matched.
        /// </summary>
        public IQCodeStep Create(IStep node)
        {
            IQCodeStep step = CreateStep(node);
            if (step != null)
            {
                return step;
            }
            if (next == null)
            {
                return null;
            }
            return next.Create(node);
        }

        /// <summary>
        /// Appends at the tail by recursing through the existing links. For example, h1.SetNext(h2)
        /// then h1.SetNext(h3) gives h1, h2, h3 rather than replacing h2.
        /// </summary>
        public void SetNext(StepCreateHandler handler)
        {
            if (next != null)
            {
                next.SetNext(handler);
                return;
            }
            next = handler;
        }
    }
}
