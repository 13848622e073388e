/*
 * Reads NY3MA XML projects through the NY3DB XML reader with two changes. SetOption first loads
 * the EncodeType option from the document's Setting element and then lets the base reader load the
 * rest. The sentence-type and play-speed modification hooks are overridden to leave the XML alone
 * and report true.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;
using System.Xml;
using System.Xml.Serialization;

namespace Quaneno.QSpeech.Core.Project
{
    class NY3MAXmlProjectReader : NY3DBXmlProjectReader
    {
        protected override void SetOption()
        {
            var options = (NY3Option)QSpeechProject.Option;
            XmlElement optionGroupXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Setting", "", true);

            // Runs before base.SetOption, so EncodeType already holds the file's value when the
            // base reader loads the other options.
            XmlDoc.SetValue(options.EncodeType, "Option", "EncodeType", optionGroupXml);

            base.SetOption();
        }

        #region Sentence

        protected override bool ModifySentenceType(XmlElement pinGroupXml)
        {
            return true;
        }

        #endregion

        #region SentenceGroup

        protected override bool ModifyPlaySpeed(XmlNode stepXml)
        {
            return true;
        }

        #endregion

    }
}
