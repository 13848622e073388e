/*
 * Carries a returned sound file name and converts it between a plain form and a base64 JSON form.
 * GetConsoleText writes the base64 form after "File ", which QSoundConsoleParser's first pattern
 * reads back and decodes to the same name.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.QSound
{
    #region QSoundReturnFileData

    internal class QSoundReturnFileData
    {
        public string FileName { get; set; }

        /// <summary>
        /// The name's UTF-8 bytes are base64-encoded, so "a" (byte 0x61) becomes "YQ==". A null
        /// FileName makes GetBytes throw ArgumentNullException.
        /// </summary>
        public QSoundReturnFileBase64Data GetBase64Data()
        {
            return new QSoundReturnFileBase64Data()
            {
                FileNameBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(FileName)),
            };
        }
    }

    internal class QSoundReturnFileBase64Data
    {
        public string FileNameBase64 { get; set; }

        public QSoundReturnFileData GetData()
        {
            return new QSoundReturnFileData()
            {
                FileName = Encoding.UTF8.GetString(Convert.FromBase64String(FileNameBase64)),
            };
        }
    }

    #endregion

    public sealed class QSoundConsoleReturnFile : EventArgs, IConsoleMessage
    {
        private readonly QSoundReturnFileData _data;

        public QSoundConsoleReturnFile(string filename)
        {
            _data = new QSoundReturnFileData()
            {
                FileName = filename,
            };
        }

        /// <summary>
        /// Used by the parser's JSON branches, which keep the deserialized data object as given.
        /// </summary>
        internal QSoundConsoleReturnFile(QSoundReturnFileData data)
        {
            _data = data;
        }

        public string FileName
        {
            get { return _data.FileName; }
        }

        public string GetConsoleText()
        {
            var serializer = new JavaScriptSerializer();
            var jsondata = serializer.Serialize(_data.GetBase64Data());
            // For FileName "a" this yields File {"FileNameBase64":"YQ=="}.
            return "File " + jsondata;
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
