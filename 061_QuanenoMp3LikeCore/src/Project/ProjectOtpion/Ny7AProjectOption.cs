using System;
using System.Collections.Generic;

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    /// <summary>
    /// Option class for the VALRATRA family. It keeps a list of project file paths and the gain from the
    /// last build.
    /// </summary>
    [Serializable]
    public class Ny7AProjectOption : AbstractQcOption
    {
        public Ny7AProjectOption() { }
        /// <summary>
        /// Quaneno Q Towner Pro project files.
        /// </summary>
        public List<string> ProjectFiles { get; set; } = new List<string>();
        /// <summary>
        /// last build pp gain value
        /// </summary>
        public int PpGainValue { get; set; }
    }
}
