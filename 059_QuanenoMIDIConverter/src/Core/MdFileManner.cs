using System;
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Tells the packaged MIDI projects the converter reads from other files.
    /// </summary>
    internal static class MdFileManner
    {
        /// <summary>
        /// True for a QMD or QMD2 project; a missing or unreadable file gives false.
        /// </summary>
        internal static bool IsSupportMdConvertFileType(string filePath)
        {
            try
            {
                using (var riffReader = new QuanenoRiffBaseFileReader(filePath))
                {
                    var fileType = riffReader.Info.FileType.FileType;
                    return fileType == FileType.QMD || fileType == FileType.QMD2;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
