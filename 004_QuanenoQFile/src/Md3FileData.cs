/*
 * Md2/Md3 entry type whose both constructors simply delegate to AbstractFileData.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.IO;

namespace Quaneno.QFile
{
    /// <summary>
    /// Md3 Data
    /// </summary>
    public class Md3FileData : AbstractFileData
    {
        #region Constructor
        internal Md3FileData() : base()
        {
        }

        internal Md3FileData(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {
        }
        #endregion
    }
}
