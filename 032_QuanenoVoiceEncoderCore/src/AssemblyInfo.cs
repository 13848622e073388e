using System;

namespace Quaneno.VoiceEncoder.Core {
    /// <summary>
    /// Class of assemly information
    /// </summary>
    class AssemblyInfo {
        /// <summary>
        /// Version 1
        /// </summary>
        public const string Major = "1";
        /// <summary>
        /// Version 2
        /// </summary>
        public const string Minor = "00";
        /// <summary>
        /// Version 3
        /// </summary>
        public const string Build = "0";
        /// <summary>
        /// Version 4
        /// </summary>
        public const string Revision = "1898";
        public const string MainVersion = "1.00";
        public const string FullVersion = "1.00.0.1898";
        /// <summary>
        /// Product name
        /// </summary>
        public const string Product = "Quaneno.VoiceEncoder.Core";
        /// <summary>
        /// Description
        /// </summary>
        public const string Description = "Quaneno VoiceEncoder Library";
        /// <summary>
        /// Company
        /// </summary>
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
