/*
 * Kinds of option argument, each tagged with a Description label such as FILE; the label for NoArg
 * is empty.
 */
namespace Quaneno.Assembly.Cmd.Command
{
    using System.ComponentModel;

    internal enum ArgType
    {
        [Description("")]               NoArg,
        [Description("FILE")]           File,
        [Description("PATH")]           Path,
        [Description("SYM=VALUE")]      Definition,
        [Description("CLIENT")]         Client,
        [Description("HOST")]           HostTool,
        [Description("ICBODY")]         Icbody,
    }
}
