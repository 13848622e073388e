using System;
using System.Collections.Generic;

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    /// <summary>
    /// Option class for the NY5 family. It keeps a list of project file paths, which starts empty.
    /// </summary>
    [Serializable]
    public class Ny5AProjectOption : AbstractQcOption
    {
        public Ny5AProjectOption() { }
        /// <summary>
        /// Quaneno Q Towner Pro project files.
        /// </summary>
        public List<string> ProjectFiles { get; set; } = new List<string>();
    }
}
