/*
 * Open-file dialog settings; Title defaults to empty and RestoreDirectory to true.
 */
namespace Mp3Like.Data.DialogInfo
{
    class OpenFileInfo
    {
        public string Title { get; set; } = string.Empty;
        public string Filter { get; set; }
        public bool Multiselect { get; set; }
        public bool RestoreDirectory { get; set; } = true;
    }
}
