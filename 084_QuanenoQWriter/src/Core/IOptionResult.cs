using Quaneno.QWriter.Core.Collection;

namespace Quaneno.QWriter.Core
{
    /// <summary>
    /// 规则解释
    /// </summary>
    interface IRule
    {
        string Execute(Abstract_GlobalOptionCollection options, IOptionResult option);
    }
    // The option result interface (选项配置處理接口) is declared with its Rule in Abstract_OptionResult.cs.
}
