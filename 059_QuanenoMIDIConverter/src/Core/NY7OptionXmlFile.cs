/*
 * Reads and writes NY7 conversion options as one XML element with a child element for each
 * setting. Read starts from a new config with default values and overwrites only the values it
 * finds and can parse. Version 0 uses other names for the gain and service time elements, reads
 * IsEncrypt, and stops before the newer settings. Write always uses the newer names and writes no
 * IsEncrypt, so a version 0 file that is read and written back comes out in the newer layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// VALRATRA conversion options. Version 0 is the old single-chip option file
    /// (Md3FileConverterOptions), whose gain and service time elements have other names.
    /// </summary>
    internal class NY7OptionXmlFile : IOptionXmlFile<NY7QMidiConfig>
    {
        public NY7QMidiConfig Read(XElement xml, int version)
        {
            // Missing or unparsable elements leave the defaults of a new config in place.
            var config = new NY7QMidiConfig(new List<MIDIConverterFileData>(), null, null) { Version = version };

            var systemClock = xml.Element("SystemClock");
            // Integers and booleans are parsed with the current culture. The doubles use the
            // invariant culture, so a value like "0.5" is read the same on every machine.
            if (systemClock != null && int.TryParse(systemClock.Value, out var sc)) config.SystemClock = sc;

            var timeBase = xml.Element("TimeBase");
            // NumberStyles.Float allows no thousands separator, so a value like "1,000" fails to
            // parse and the default stays.
            if (timeBase != null && double.TryParse(timeBase.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var tb)) config.TimeBase = tb;

            var initialVolume = xml.Element("InitialVolume");
            if (initialVolume != null && int.TryParse(initialVolume.Value, out var iv)) config.InitialVolume = iv;

            // Version 0 calls this element GainIndex and later versions call it PushPullGain. Both
            // go into PushPullGainIndex.
            var gain = xml.Element(version == 0 ? "GainIndex" : "PushPullGain");
            if (gain != null && int.TryParse(gain.Value, out var pg)) config.PushPullGainIndex = pg;

            var chipSeries = xml.Element("ChipSeries");
            // Enum.TryParse is case-sensitive here and also accepts numbers. An unknown name keeps
            // the default.
            if (chipSeries != null && Enum.TryParse(chipSeries.Value, out MidiChipSeries series)) config.ChipSeries = series;

            var isLinearVelocity = xml.Element("IsLinearVelocity");
            if (isLinearVelocity != null && bool.TryParse(isLinearVelocity.Value, out var lv)) config.IsLinearVelocity = lv;

            var serviceTime = xml.Element(version == 0 ? "MIDIServiceTime" : "EnvelopeServiceTime");
            if (serviceTime != null && double.TryParse(serviceTime.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var st)) config.EnvelopeServiceTime = st;

            if (version == 0)
            {
                // The old file keeps its encryption choice with the options.
                var isEncrypt = xml.Element("IsEncrypt");
                // A missing or unparsable IsEncrypt element counts as true. Only a value that
                // parses as false turns encryption off.
                config.IsEncrypt = isEncrypt == null || !bool.TryParse(isEncrypt.Value, out var ie) || ie;
                return config;
            }

            var dynamicAllocation = xml.Element("DynamicAllocation");
            if (dynamicAllocation != null && bool.TryParse(dynamicAllocation.Value, out var da)) config.DynamicAllocation = da;

            var pitchShift = xml.Element("PitchShift");
            // A negative value or one above 255 fails to parse and keeps the default.
            if (pitchShift != null && byte.TryParse(pitchShift.Value, out var ps)) config.PitchShift = ps;

            var isFullMidi = xml.Element("IsFullMidi");
            if (isFullMidi != null && bool.TryParse(isFullMidi.Value, out var ifm)) config.IsFullMidi = ifm;

            return config;
        }

        public XElement Write(NY7QMidiConfig config)
        {
            var xml = new XElement(OptionXmlFileNode.ConfigName[config.ChipFamily]);
            xml.Add(new XElement("SystemClock") { Value = config.SystemClock.ToString() });
            // The doubles are written with the invariant culture, matching how Read parses them.
            xml.Add(new XElement("TimeBase") { Value = config.TimeBase.ToString(CultureInfo.InvariantCulture) });
            xml.Add(new XElement("InitialVolume") { Value = config.InitialVolume.ToString() });
            xml.Add(new XElement("PushPullGain") { Value = config.PushPullGainIndex.ToString() });
            xml.Add(new XElement("ChipSeries") { Value = config.ChipSeries.ToString() });
            xml.Add(new XElement("IsLinearVelocity") { Value = config.IsLinearVelocity.ToString() });
            // This is always written under the newer name, so the output must be read with a
            // version other than 0.
            xml.Add(new XElement("EnvelopeServiceTime") { Value = config.EnvelopeServiceTime.ToString(CultureInfo.InvariantCulture) });
            xml.Add(new XElement("DynamicAllocation") { Value = config.DynamicAllocation.ToString() });
            xml.Add(new XElement("PitchShift") { Value = config.PitchShift.ToString() });
            xml.Add(new XElement("IsFullMidi") { Value = config.IsFullMidi.ToString() });
            return xml;
        }
    }
}
