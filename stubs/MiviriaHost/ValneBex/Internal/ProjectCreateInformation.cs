// Stand-in for the IDE host (not in this project): what the new-project dialog hands a language
// binding to create a project.
using Miviria.ValneBex.Project;

namespace Miviria.ValneBex.Internal.Templates
{
    public class ProjectCreateInformation
    {
        public Solution Solution { get; set; }

        public string ProjectName { get; set; }

        public string OutputProjectFileName { get; set; }

        /// <summary>
        /// The mask ROM (IC body) chosen for the project.
        /// </summary>
        public object MaskRom { get; set; }
    }
}
