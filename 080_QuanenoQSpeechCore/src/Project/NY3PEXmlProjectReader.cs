/*
 * Handles one NY3 reader variant: SetOption reads the chip-wide settings from the XML Setting
 * element into the project's NY3Option, and ModifySentenceType adds the pin check that ModifyPin
 * calls.
 */
using System.Xml;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Project
{
  class NY3PEXmlProjectReader : NY3CBXmlProjectReader
  {
    protected override void SetOption()
    {
      // The cast throws InvalidCastException if the project option is not an NY3Option.
      NY3Option option = (NY3Option)QSpeechProject.Option;
      XmlElement XmlOption = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Setting", "", true);
      XmlDoc.SetValue(option.Oky2Select, "Option", "Oky2Select", XmlOption);
      XmlDoc.SetValue(option.ToggleOnOff, "Option", "ToggleOnOff", XmlOption);
      XmlDoc.SetValue(option.OneWire, "Option", "OneWire", XmlOption);
      XmlDoc.SetValue(option.LVR, "Option", "LVR", XmlOption);
      XmlDoc.SetValue(option.InternalFeedback, "Option", "InternalFeedback", XmlOption);
      XmlDoc.SetValue(option.VDD, "Option", "VDD", XmlOption);
      XmlDoc.SetValue(option.AntiNoise, "Option", "AntiNoise", XmlOption);
      XmlDoc.SetValue(option.PowerOnPlay, "Option", "PowerOnPlay", XmlOption);
      XmlDoc.SetValue(option.PowerOnLoop, "Option", "PowerOnLoop", XmlOption);
      XmlDoc.SetValue(option.POPInterrupt, "Option", "POPInterupt", XmlOption);
      XmlDoc.SetValue(option.KeyPriority, "Option", "KeyPriority", XmlOption);

      // The Key parts of Oky2Select and ToggleOnOff come from their own _Key nodes, read after the
      // main values.
      XmlDoc.SetValue(option.Oky2Select.Key, "Option", "Oky2Select_Key", XmlOption);
      XmlDoc.SetValue(option.ToggleOnOff.Key, "Option", "ToggleOnOff_Key", XmlOption);
    }

    protected override bool ModifySentenceType(XmlElement pinGroupXml)
    {
      // Both SentenceType and SentenceType_2nd must verify in the pin element, whatever the series
      // lists.
      if (!XmlDoc.VerifyNode("Option", "SentenceType", pinGroupXml)) return false;
      if (!XmlDoc.VerifyNode("Option", "SentenceType_2nd", pinGroupXml)) return false;
      return true;
    }
  }
}
