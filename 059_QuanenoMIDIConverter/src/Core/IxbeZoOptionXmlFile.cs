/*
 * Converts this system's conversion settings to and from an XML element whose child elements are
 * named after the config properties. Read starts from a config with an empty file list and fixed
 * constructor arguments, then sets each property only when its element is present and parses, so
 * missing or malformed values keep the config's defaults. Write emits every property in a form
 * Read accepts: booleans as True or False, the enum by member name, and doubles in invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Quaneno.Audio.Idb3;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
///     NY5 Plus系統轉檔設定
/// </summary>
/// <remarks>
///     若NY5 Plus系統有延伸的設定參數，在此建立選項XML檔案處理器
/// </remarks>
internal class IxbeZoOptionXmlFile : IOptionXmlFile<IxbeZoQMidiConfig>
{
    public IxbeZoQMidiConfig Read(XElement xml, int version)
    {
        // Version comes from the caller, not from the XML.
        var config = new IxbeZoQMidiConfig(new List<MIDIConverterFileData>(), null, null, false)
        {
            Version = version
        };

        var systemClock = xml.Element("SystemClock");
        // A missing element or a value that is not a whole number leaves SystemClock at its
        // default.
        if (systemClock != null && int.TryParse(systemClock.Value, out var sc)) config.SystemClock = sc;

        var timeBase = xml.Element("TimeBase");
        // Invariant culture fixes the decimal point, so "0.128" parses to the exact value the
        // header writer compares against whatever the machine's locale.
        if (timeBase != null && double.TryParse(timeBase.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var ts)) config.TimeBase = ts;

        var initialVolume = xml.Element("InitialVolume");
        if (initialVolume != null && int.TryParse(initialVolume.Value, out var iv)) config.InitialVolume = iv;

        var voiceOutput = xml.Element("VoiceOutput");
        // Enum.TryParse here is case-sensitive and also accepts numeric strings; Write stores the
        // member name.
        if (voiceOutput != null && Enum.TryParse(voiceOutput.Value, out VoiceOutput vo)) config.VoiceOutput = vo;

        var noiseFilter = xml.Element("NoiseFilter");
        // bool.TryParse ignores case, so the True or False written by Write reads back.
        if (noiseFilter != null && bool.TryParse(noiseFilter.Value, out var nf)) config.NoiseFilter = nf;

        var isFullMidi = xml.Element("IsFullMidi");
        if (isFullMidi != null && bool.TryParse(isFullMidi.Value, out var ifm)) config.IsFullMidi = ifm;

        var subPatchLimitCount = xml.Element("SubPatchLimitCount");
        if (subPatchLimitCount != null && int.TryParse(subPatchLimitCount.Value, out var spl)) {
            config.SubPatchLimitCount = spl;
        }

        var dynamicAllocation = xml.Element("DynamicAllocation");
        if (dynamicAllocation != null && bool.TryParse(dynamicAllocation.Value, out var da)) {
            config.DynamicAllocation = da;
        }

        var pitchShift = xml.Element("PitchShift");
        // Parsed as a byte, so a value above 255 or a negative one fails and is ignored rather
        // than clamped.
        if (pitchShift != null && byte.TryParse(pitchShift.Value, out var ps)) config.PitchShift = ps;

        var envelopeServiceTime = xml.Element("EnvelopeServiceTime");
        if (envelopeServiceTime != null && double.TryParse(envelopeServiceTime.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var env)) {
            config.EnvelopeServiceTime = env;
        }

        var envelopeDecayTime = xml.Element("EnvelopeDecayTime");
        if (envelopeDecayTime != null && double.TryParse(envelopeDecayTime.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var ed)) {
            config.EnvelopeDecayTime = ed;
        }

        return config;
    }

    public XElement Write(IxbeZoQMidiConfig config)
    {
        // The root element name is looked up by chip family, while Read takes whatever element it
        // is given without checking its name.
        var configNode = new XElement(OptionXmlFileNode.ConfigName[config.ChipFamily]);
        configNode.Add(new XElement("SystemClock") { Value = config.SystemClock.ToString() });
        configNode.Add(new XElement("TimeBase") { Value = config.TimeBase.ToString(CultureInfo.InvariantCulture) });
        configNode.Add(new XElement("InitialVolume") { Value = config.InitialVolume.ToString() });
        configNode.Add(new XElement("VoiceOutput") { Value = config.VoiceOutput.ToString() });
        configNode.Add(new XElement("NoiseFilter") { Value = config.NoiseFilter.ToString() });
        configNode.Add(new XElement("IsFullMidi") { Value = config.IsFullMidi.ToString() });
        configNode.Add(new XElement("SubPatchLimitCount") { Value = config.SubPatchLimitCount.ToString() });
        configNode.Add(new XElement("DynamicAllocation") { Value = config.DynamicAllocation.ToString() });
        configNode.Add(new XElement("PitchShift") { Value = config.PitchShift.ToString() });
        // Envelope times use invariant culture to match the culture-invariant parsing in Read.
        configNode.Add(new XElement("EnvelopeServiceTime") {
            Value = config.EnvelopeServiceTime.ToString(CultureInfo.InvariantCulture)
        });
        configNode.Add(new XElement("EnvelopeDecayTime") {
            Value = config.EnvelopeDecayTime.ToString(CultureInfo.InvariantCulture)
        });
        return configNode;
    }
}
