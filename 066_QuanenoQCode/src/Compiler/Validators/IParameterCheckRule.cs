using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// 指令校验规则
    /// </summary>
    interface IParameterCheckRule
    {
        /// <summary>
        /// 下一个节点
        /// </summary>
        IParameterCheckRule Next { get; set; }

        /// <summary>
        /// 上一个节点
        /// </summary>
        IParameterCheckRule Prev { get; set; }

        /// <summary>
        /// 进行检查
        /// </summary>
        IParameterCheckResult Check(params Operand[] parameters);
        
        /// <summary>
        /// 进行检查
        /// </summary>
        IParameterCheckResult Check(IEnumerable<Operand> parameters);

    }
}
