/*
 * Plain form of a compiler error: message text with start and end line and column. Encode copies
 * the positions and replaces the text with Base64 of its UTF-8 bytes, so hi becomes aGk=. A null
 * text throws.
 */
using System;
using System.Text;

namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleErrorMessageData
    {
        public string MsgText { get; set; }
        public int LineStart { get; set; }
        public int LineEnd { get; set; }
        public int ColumnStart { get; set; }
        public int ColumnEnd { get; set; }

        public QCodeConsoleErrorMessageBase64Data Encode()
        {
            return new QCodeConsoleErrorMessageBase64Data
            {
                MsgTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(MsgText)),
                LineStart = LineStart,
                LineEnd = LineEnd,
                ColumnStart = ColumnStart,
                ColumnEnd = ColumnEnd,
            };
        }
    }
}
