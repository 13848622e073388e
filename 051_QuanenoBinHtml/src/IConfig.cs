/*
 * Base config settings: file name, build type, tool format and optional NX1EF halt-mode current.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Tools;

namespace Quaneno.Bin.Html
{
    public interface IConfig
    {
        string FileName { get; }
        BuildType BuildType { get; }
        ToolId SpecifyToolFormat { get; }
        CurrentType? NX1EF_HaltModeCurrent { get; }
    }
}
