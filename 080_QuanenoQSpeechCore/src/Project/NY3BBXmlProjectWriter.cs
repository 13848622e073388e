/*
 * Specializes the NY3 project writer by emptying three hooks: the page-2 sentence step and the
 * per-section play speed write nothing, and the mute section step returns null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Xml;
using System.Xml.Serialization;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// NY3BC Series項目
    /// </summary>
    class NY3BBXmlProjectWriter : AbstractNY3XmlProjectWriter
    {
        /// <summary>
        /// 語音(1Page 特殊処理)
        /// </summary>
        /// <param name="element"></param>
        protected override void WriterSentences_Page2(XmlElement element)
        {
        }

        protected override void WriterVoiceSectionPlaySpeed(XmlElement secElement, NY3Section section)
        {
        }

        protected override XmlElement WriterMuteSection()
        {
            return null;
        }
    }
}
