/*
 * Carries the inputs the ReportFactory overload needs: the NywFileReader whose format supplies the
 * sample rate, the source path whose file name is printed, the extension appended to section
 * names, and the product name for the tool-version line. The strings start empty and the reader
 * starts null, and every value can be replaced through its property after construction.
 */
using Quaneno.Audio.Nyw;

namespace Quaneno.Audio.Split
{
    internal class ReportFormat
    {
        private NywFileReader file = null;
        private string extension = string.Empty;
        private string quanenoProductName = string.Empty;
        private string sourcePath = string.Empty;

        public ReportFormat(NywFileReader file)
        {
            this.file = file;
        }

        /// <summary>
        /// Chains to the reader-only constructor, then sets the three strings through their
        /// properties.
        /// </summary>
        public ReportFormat(NywFileReader file, string sourcePath, string extension, string quanenoProductName)
            : this(file)
        {
            this.SourcePath = sourcePath;
            this.Extension = extension;
            this.QuanenoProductName = quanenoProductName;
        }

        public string Extension
        {
            get { return this.extension; }
            set { this.extension = value; }
        }

        public string QuanenoProductName
        {
            get { return this.quanenoProductName; }
            set { this.quanenoProductName = value; }
        }

        public string SourcePath
        {
            get { return this.sourcePath; }
            set { this.sourcePath = value; }
        }

        public NywFileReader File
        {
            get { return this.file; }
            set { this.file = value; }
        }
    }
}
