/*
 * Reads NY3BB projects the same way as the NY3CB reader, except for four overridden hooks. Mute
 * section setup and voice-section play speed setup do nothing, and the matching old-project
 * conversion steps report success without changing the XML.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Properties;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// NY3BB專案檔讀取器
    /// </summary>
    internal class NY3BBXmlProjectReader : NY3CBXmlProjectReader
    {
        protected override void SetMuteSection() { }

        #region XMLSetting

        protected override void SetValueVoiceSectionPlaySpeed(XmlElement xmlNode, NY3Section section) { }

        #endregion

        #region 轉換舊專案

        protected override bool ModifyMuteSection(ChipSeries series)
        {
            return true;
        }

        protected override bool ModifyPlaySpeed(XmlNode stepXml)
        {
            return true;
        }

        #endregion
    }
}
