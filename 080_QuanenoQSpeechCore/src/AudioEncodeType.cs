/*
 * Three audio encodings with bit-depth captions; the codes do not follow bit count: 5-bit is 1 and
 * 3-bit is 2.
 */
using System.Xml.Serialization;

namespace Quaneno.QSpeech.Core
{
    public enum AudioEncodeType
    {
        [System.ComponentModel.Description("4-bit")]
        BIT4 = 0,
        [System.ComponentModel.Description("5-bit")]
        BIT5 = 1,
        [System.ComponentModel.Description("3-bit")]
        BIT3 = 2,
    }
}
