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
    /// <summary>
    /// 选项配置處理接口
    /// </summary>
    interface IOptionResult
    {
        bool IsOK { get; }
        string Title { get; }
        string Text { get; }

        string Print(Abstract_GlobalOptionCollection options);
    }
}
