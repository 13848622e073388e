using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// 指令检查结果
    /// </summary>
    interface IParameterCheckResult
    {
        /// <summary>
        /// 校验结果
        /// </summary>
        bool Ok { get; }

        /// <summary>
        /// 错误信息
        /// </summary>
        IEnumerable<CheckErrorItem> Errors { get; }

        /// <summary>
        /// 将错误表复制到指定的错误收集服务
        /// </summary>
        void PopulateTo(IErrorCollect ec);
    }
}
