/*
 * Carries a file path returned by the I/O tool, stored as plain text and converted to and from a
 * base64 JSON form. GetConsoleText emits the base64 form after "File ", which QuickIOConsoleParser
 * decodes back to the same path.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QuickIO
{
    #region QuickIOReturnFileData

    internal class QuickIOReturnFileData
    {
        public string FilePath { get; set; }

        public QuickIOReturnFileBase64Data GetBase64Data()
        {
            // The path's UTF-8 bytes are base64-encoded, so "ab" becomes "YWI=". A null path makes
            // GetBytes throw ArgumentNullException.
            return new QuickIOReturnFileBase64Data()
            {
                FilePathBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(FilePath)),
            };
        }
    }

    internal class QuickIOReturnFileBase64Data
    {
        public string FilePathBase64 { get; set; }

        public QuickIOReturnFileData GetData()
        {
            return new QuickIOReturnFileData()
            {
                FilePath = Encoding.UTF8.GetString(Convert.FromBase64String(FilePathBase64)),
            };
        }
    }

    #endregion

    public sealed class QuickIOConsoleReturnFile : EventArgs, IConsoleMessage
    {
        private readonly QuickIOReturnFileData _data;

        public QuickIOConsoleReturnFile(string filePath)
        {
            _data = new QuickIOReturnFileData()
            {
                FilePath = filePath,
            };
        }

        internal QuickIOConsoleReturnFile(QuickIOReturnFileData data)
        {
            _data = data;
        }

        public string FilePath
        {
            get { return _data.FilePath; }
        }

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            var jsondata = serializer.Serialize(_data.GetBase64Data());
            // For path "ab" this yields File {"FilePathBase64":"YWI="}.
            return "File " + jsondata;
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
