using System;

namespace Quaneno.ActionConverter
{
    public class Version
    {
        // Properties are not used as string concatenation of properties is not supported
        // in attributes

        public const string Major = "2";
        public const string Minor = "0";
        public const string Build = "40219";
        public const string Revision = "0";

        public const string MainVersion = "2.0";
        /// <summary>
        /// Built by concatenation, so it reads "2.0.40219.0"; Major and Minor are not part of it,
        /// MainVersion is.
        /// </summary>
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    }
}
