using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Stands for a project file whose type could not be recognised, or a file that no longer
    /// exists on disk. It keeps the encoding options the script gives the file, as an encodable
    /// file does, so the voice dialogs write them back.
    /// </summary>
    public class MissingFile : QCodeFileBase, IEncodableFile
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
