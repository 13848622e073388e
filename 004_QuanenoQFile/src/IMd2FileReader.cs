using System.Collections.Generic;

namespace Quaneno.QFile
{
    /// <summary>
    /// Reader of an md2 file, in the current or the past format: its songs and its instrument
    /// database.
    /// </summary>
    public interface IMd2FileReader
    {
        /// <summary>
        /// The songs, in file order.
        /// </summary>
        List<Md2MidiData> MidiDatas { get; }

        /// <summary>
        /// The instrument database.
        /// </summary>
        IdbFileData IdbDatas { get; }

        /// <summary>
        /// The info of the file.
        /// </summary>
        Md2FileInfo FileInfo { get; }

        /// <summary>
        /// Releases the file.
        /// </summary>
        void Close();
    }
}
