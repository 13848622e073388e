/*
 * Specializes the NY3 project writer so its page-2 sentence step writes nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.QSpeech.Core.Factory;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    class NY3CBXmlProjectWriter : AbstractNY3XmlProjectWriter
    {
        protected override void WriterSentences_Page2(XmlElement element)
        {
        }
    }
}
