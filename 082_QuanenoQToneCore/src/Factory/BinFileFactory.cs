using System;
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.QTone.Core.Factory
{
    /// <summary>
    /// The tool version written into the bin files.
    /// </summary>
    internal static class BinFileFactory
    {
        /// <summary>
        /// Major and minor are those of Q-Tone 1.80; build and revision come from the entry
        /// assembly's QuanenoProductVersionAttribute when it is a Q-Tone assembly.
        /// </summary>
        internal static QuanenoRiffFileInfo.QuanenoRiffFileVersion QuanenoProductVersion
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                var version = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                var name = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                if (version == null || name == null || name.ProductName.IndexOf("Q-Tone", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    return new QuanenoRiffFileInfo.QuanenoRiffFileVersion(1, 80);
                }
                return new QuanenoRiffFileInfo.QuanenoRiffFileVersion(1, 80, version.Version.BuildNumber, version.Version.RevisionNumber);
            }
        }
    }
}
