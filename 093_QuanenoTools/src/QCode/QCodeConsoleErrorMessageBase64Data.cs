/*
 * Wire form of a compiler error: the message text is held as Base64 of its UTF-8 bytes, while the
 * positions stay plain integers. Decode reverses the encoding and throws on text that is not valid
 * Base64.
 */
using System;
using System.Text;

namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleErrorMessageBase64Data
    {
        public string MsgTextBase64 { get; set; }
        public int LineStart { get; set; }
        public int LineEnd { get; set; }
        public int ColumnStart { get; set; }
        public int ColumnEnd { get; set; }

        private QCodeConsoleErrorMessageData Decode()
        {
            return new QCodeConsoleErrorMessageData
            {
                MsgText = Encoding.UTF8.GetString(Convert.FromBase64String(MsgTextBase64)),
                LineStart = LineStart,
                LineEnd = LineEnd,
                ColumnStart = ColumnStart,
                ColumnEnd = ColumnEnd,
            };
        }        
    }
}
