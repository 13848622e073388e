using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// One key of an input state: the paths taken on press (down) and on release (up).
    /// </summary>
    internal class QCodeInputStatePath : IQCodeInputStatePath
    {
        public string DownPath { get; set; }

        public string UpPath { get; set; }

        /// <summary>
        /// True when neither a press nor a release path is given.
        /// </summary>
        public bool IsNoPath
        {
            get { return string.IsNullOrEmpty(this.DownPath) && string.IsNullOrEmpty(this.UpPath); }
        }

        public bool HasPressPath
        {
            get { return !string.IsNullOrEmpty(this.DownPath); }
        }

        public bool HasReleasePath
        {
            get { return !string.IsNullOrEmpty(this.UpPath); }
        }

        public int KeyCode { get; set; }

        public ITextLocation Location { get; set; }
    }
}
