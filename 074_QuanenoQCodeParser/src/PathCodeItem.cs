using Quaneno.CodeDom;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// One statement of a path, kept as it was parsed so the editor can write it back.
    /// </summary>
    public class PathCodeItem : IPathItem
    {
        public PathCodeItem(CodeStatement statement)
        {
            Statement = statement;
        }

        public CodeStatement Statement { get; }

        public double Offset { get; set; }

        public double Length { get; set; }

        public override string ToString()
        {
            return Statement?.ToString() ?? string.Empty;
        }
    }
}
