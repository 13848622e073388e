/*
 * Save-file dialog settings, all left at their type defaults.
 */
namespace Mp3Like.Data.DialogInfo
{
    class SaveFileInfo
    {
        public string FileName { get; set; }
        public string Filter { get; set; }
        public bool RestoreDirectory { get; set; }
        public string Title { get; set; }
    }
}
