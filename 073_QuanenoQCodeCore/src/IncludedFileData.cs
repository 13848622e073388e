/*
 * Base for entries that tie a label to a file name and a file type, with virtual accessors over
 * private fields.
 */
using System.Text;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// 檔案資料結構類別。
    /// </summary>
    public abstract class IncludedFileData
    {
        private string _fileName;
        /// <summary>
        /// 檔案名稱。
        /// </summary>
        public virtual string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private string _label;
        /// <summary>
        /// 標記。
        /// </summary>
        public virtual string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        private SupportedFiles _fileType;
        /// <summary>
        /// 檔案類型。
        /// </summary>
        public virtual SupportedFiles FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        protected IncludedFileData(string label, string fileName = "", SupportedFiles fileType = SupportedFiles.Unknown)
        {
            _label = label;
            _fileName = fileName;
            _fileType = fileType;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Reads the label field directly but FileName through the virtual property, so a
            // subclass override of FileName changes this text and an override of Label does not.
            // Example: label "A" and file "b.wav" give "A = b.wav".
            sb.AppendFormat("{0} = {1}", _label, FileName);
            return sb.ToString();
        }
    }
}
