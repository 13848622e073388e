/*
 * Section file data for a MIDI file path. Alignment and padding are settable and both start at 0,
 * and the entry is never treated as reserve.
 */
namespace Quaneno.Bin.UpdateableResource.Data.Section
{
    public class MidiData : IFileData
    {
        /// <summary>
        /// midi檔案路徑
        /// </summary>
        public string FilePath { get; set; }

        public int Alignment { get; set; } = 0;

        /// <summary>
        /// 0
        /// </summary>
        public int Padding { get; set; } = 0;

        public bool IsReserve => false;

        public void SetFilePath(string path)
        {
            FilePath = path;
        }
    }
}
