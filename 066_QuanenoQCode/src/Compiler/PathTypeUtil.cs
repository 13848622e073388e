using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Entry points of a script by their path name, and the chips that support each.
    /// </summary>
    internal static class PathTypeUtil
    {
        /// <summary>
        /// The entry point whose keyword is the name, compared without regard to case; UNKNOWN for
        /// an ordinary path name.
        /// </summary>
        public static PathType ParsePathType(this string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                foreach (PathType type in Enum.GetValues(typeof(PathType)))
                {
                    if (type != PathType.UNKNOWN && string.Equals(type.QcText(), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return type;
                    }
                }
            }
            return PathType.UNKNOWN;
        }

        /// <summary>
        /// True when a Supports attribute of the entry point accepts the body; UNKNOWN has none.
        /// </summary>
        public static bool Supports(this PathType type, MaskRomId bodyId)
        {
            var body = MaskRomManager.GetBody(bodyId);
            return EnumFields.Attributes<SupportsAttribute>(type).Any(o => o.Supports(body));
        }
    }
}
