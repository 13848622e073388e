/*
 * Plain form of a console message; GetBase64Data encodes its text as Base64 of UTF-8 bytes and
 * throws when the text is null.
 */
using System;
using System.Text;

namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleMessageData
    {
        public string MsgText { get; set; }
        
        public QCodeConsoleMessagBase64Data GetBase64Data()
        {
            return new QCodeConsoleMessagBase64Data
            {
                MsgTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(MsgText)),
            };
        }
    }
}
