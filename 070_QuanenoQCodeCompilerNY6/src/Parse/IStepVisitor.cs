/*
 * Receives each Step through Accept, the single entry point for handling steps.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Parse {
    /// <summary>
    /// 这列举出所有语句的处理逻辑。
    /// </summary>
    interface IStepVisitor {
        void Accept(Step s);
    }
}
