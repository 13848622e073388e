/*
 * Defines version and product-name constants for the domain API. The assembly-info strings are
 * built from the QuanenoVersion values, so a change there carries through to them.
 */
using System;

namespace Quaneno.QTone.Domain
{
    internal class QuanenoAssemblyInfo
    {
        /// <summary>
        /// Joins main version, build and revision, giving "1.80.00.1547".
        /// </summary>
        public const string AssemblyVersion = QuanenoVersion.QuanenoMainVersion + "." + QuanenoVersion.Build + "." + QuanenoVersion.Revision;
        public const string Company = "Quaneno Technology Co., Ltd.";

        
    

    
        public const string Description = "Quaneno Q-Tone domain API";
        /// <summary>
        /// Gives "Quaneno Q-Tone 1.80".
        /// </summary>
        public const string QuanenoProductName = "Quaneno Q-Tone " + QuanenoVersion.QuanenoMainVersion; // For Version
        public const string QuanenoProductVersion = QuanenoVersion.QuanenoFullVersion; // For Version
        public const string Product = "Quaneno Q-Tone";
        public const string Title = Product;


    }

    internal class QuanenoVersion
    {
        public const string Build = "00";
        public const string FullVersion = "1.80.00.1547";
        public const string MainVersion = "1.80";
        public const string Major = "1";
        public const string Minor = "80";
        public const string QuanenoFullVersion = FullVersion;
        /// <summary>
        /// QuanenoFullVersion and QuanenoMainVersion are aliases of FullVersion and MainVersion,
        /// used by the strings above.
        /// </summary>
        public const string QuanenoMainVersion = MainVersion;
        public const string Revision = "1547";
    }

    internal class SVN_Revision
    {
        public const string Revision = "1547";
    }
}
