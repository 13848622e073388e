/*
 * Converts an NY6 config to and from an XML element that holds one child per setting. Write always
 * emits every setting. Read restores only the children that exist and parse, and it keeps the
 * constructor defaults for the rest. Both directions use the invariant culture for doubles, so a
 * written value reads back the same way on any locale.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Quaneno.MIDIConverter.Core
{
  internal class NY6OptionXmlFile : IOptionXmlFile<NY6QMidiConfig>
  {
    /// <summary>
    /// The version is not stored in the XML; the caller passes it in and it is copied onto the new
    /// config.
    /// </summary>
    public NY6QMidiConfig Read(XElement xml, int version)
    {
      // Starts from a config with an empty file list and no output provider, so a missing or
      // malformed element silently leaves that property at its default instead of failing.
      NY6QMidiConfig ny6QmidiConfig = new NY6QMidiConfig((IList<MIDIConverterFileData>)new List<MIDIConverterFileData>(), (MIDIConverterFileData) null, (IOutputStreamProvider) null, false);
      ny6QmidiConfig.Version = version;
      XElement systemClockElement = xml.Element((XName) "SystemClock");
      int systemClock;
      // Integers are parsed with the current culture, whereas doubles use the invariant culture to
      // match what Write produces.
      if (systemClockElement != null && int.TryParse(systemClockElement.Value, out systemClock))
        ny6QmidiConfig.SystemClock = systemClock;
      XElement timeBaseElement = xml.Element((XName) "TimeBase");
      double timeBase;
      // Float plus AllowThousands with the invariant culture reads "0.128" as 0.128 regardless of
      // the machine's decimal separator.
      if (timeBaseElement != null && double.TryParse(timeBaseElement.Value, NumberStyles.Float | NumberStyles.AllowThousands, (IFormatProvider) CultureInfo.InvariantCulture, out timeBase))
        ny6QmidiConfig.TimeBase = timeBase;
      XElement initialVolumeElement = xml.Element((XName) "InitialVolume");
      int initialVolume;
      if (initialVolumeElement != null && int.TryParse(initialVolumeElement.Value, out initialVolume))
        ny6QmidiConfig.InitialVolume = initialVolume;
      XElement voiceOutputElement = xml.Element((XName) "VoiceOutput");
      VoiceOutput voiceOutput;
      // Enum.TryParse here is case-sensitive and also accepts numeric strings, so a hand-edited
      // "voiceoutput" value in the wrong case is ignored.
      if (voiceOutputElement != null && Enum.TryParse<VoiceOutput>(voiceOutputElement.Value, out voiceOutput))
        ny6QmidiConfig.VoiceOutput = voiceOutput;
      XElement noiseFilterElement = xml.Element((XName) "NoiseFilter");
      bool noiseFilter;
      // bool.TryParse ignores case, so the "True"/"False" text produced by Write parses back.
      if (noiseFilterElement != null && bool.TryParse(noiseFilterElement.Value, out noiseFilter))
        ny6QmidiConfig.NoiseFilter = noiseFilter;
      XElement dynamicAllocationElement = xml.Element((XName) "DynamicAllocation");
      bool dynamicAllocation;
      if (dynamicAllocationElement != null && bool.TryParse(dynamicAllocationElement.Value, out dynamicAllocation))
        ny6QmidiConfig.DynamicAllocation = dynamicAllocation;
      XElement envelopeServiceTimeElement = xml.Element((XName) "EnvelopeServiceTime");
      double envelopeServiceTime;
      if (envelopeServiceTimeElement != null && double.TryParse(envelopeServiceTimeElement.Value, NumberStyles.Float | NumberStyles.AllowThousands, (IFormatProvider) CultureInfo.InvariantCulture, out envelopeServiceTime))
        ny6QmidiConfig.EnvelopeServiceTime = envelopeServiceTime;
      XElement envelopeDecayTimeElement = xml.Element((XName) "EnvelopeDecayTime");
      double envelopeDecayTime;
      if (envelopeDecayTimeElement != null && double.TryParse(envelopeDecayTimeElement.Value, NumberStyles.Float | NumberStyles.AllowThousands, (IFormatProvider) CultureInfo.InvariantCulture, out envelopeDecayTime))
        ny6QmidiConfig.EnvelopeDecayTime = envelopeDecayTime;
      return ny6QmidiConfig;
    }

    /// <summary>
    /// The root element name is looked up from the config's chip family. The children mirror
    /// exactly the eight settings that Read understands.
    /// </summary>
    public XElement Write(NY6QMidiConfig config)
    {
      XElement configElement = new XElement((XName) OptionXmlFileNode.ConfigName[config.ChipFamily]);
      configElement.Add((object) new XElement((XName) "SystemClock")
      {
        Value = config.SystemClock.ToString()
      });
      configElement.Add((object) new XElement((XName) "TimeBase")
      {
        Value = config.TimeBase.ToString((IFormatProvider) CultureInfo.InvariantCulture)
      });
      configElement.Add((object) new XElement((XName) "InitialVolume")
      {
        Value = config.InitialVolume.ToString()
      });
      configElement.Add((object) new XElement((XName) "VoiceOutput")
      {
        Value = config.VoiceOutput.ToString()
      });
      configElement.Add((object) new XElement((XName) "NoiseFilter")
      {
        Value = config.NoiseFilter.ToString()
      });
      configElement.Add((object) new XElement((XName) "DynamicAllocation")
      {
        Value = config.DynamicAllocation.ToString()
      });
      configElement.Add((object) new XElement((XName) "EnvelopeServiceTime")
      {
        Value = config.EnvelopeServiceTime.ToString((IFormatProvider) CultureInfo.InvariantCulture)
      });
      configElement.Add((object) new XElement((XName) "EnvelopeDecayTime")
      {
        Value = config.EnvelopeDecayTime.ToString((IFormatProvider) CultureInfo.InvariantCulture)
      });
      return configElement;
    }
  }
}
