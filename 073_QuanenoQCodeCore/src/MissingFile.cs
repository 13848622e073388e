using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Stands for a project file whose type could not be recognised, or a file that no longer
    /// exists on disk.
    /// </summary>
    public class MissingFile : QCodeFileBase
    {
        public MissingFile()
        {
        }

        public Dictionary<string, object> EncodeOptions { get;  set; }

        /// <summary>
        /// Keeps the label and paths of the given file but not its FileType, which stays at the
        /// default value.
        /// </summary>
        public MissingFile(IQCodeFile file)
        {
            Label = file.Label ;
            FileName = file.FileName ;
            FullPath = file.FullPath ;
        }
    }

}
