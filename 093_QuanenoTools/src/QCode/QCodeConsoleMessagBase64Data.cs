/*
 * Wire form of a console message whose text is Base64; GetData decodes it as UTF-8, so aGk=
 * becomes hi.
 */
using System;
using System.Text;

namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleMessagBase64Data
    {
        public string MsgTextBase64 { get; set; }
        public QCodeConsoleMessageData GetData()
        {
            return new QCodeConsoleMessageData
            {
                MsgText = Encoding.UTF8.GetString(Convert.FromBase64String(MsgTextBase64)),
            };
        }
    }
}
