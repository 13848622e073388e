using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// Path groups the steps name in their path rules.
    /// </summary>
    internal static class ConfigIdHelper
    {
        /// <summary>
        /// The foreground path and both background paths.
        /// </summary>
        public static readonly IEnumerable<PathType> AllPathesIncludeForgroundAndBackground = new[]
        {
            PathType.FG,
            PathType.BG1,
            PathType.BG2,
        };
    }
}
