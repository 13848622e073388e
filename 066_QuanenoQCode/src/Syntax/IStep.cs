using System.Collections.Generic;

using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// QCode 程序执行的语句
    /// </summary>
    interface IStep : INode
    {
        /// <summary>
        /// 获取或设置属于该语句的QCode步骤扩展符
        /// </summary>
        IEnumerable<IStepExtension> Extensions { get; }


        /// <summary>
        /// 向语句附加QCode步骤扩展符
        /// </summary>
        void AttachExtension(IErrorCollect ec, IStepExtension extension);
    }
}
