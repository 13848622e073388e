/*
 * Handles the NX1 chip family's generated project files and its option XML. The define writer
 * turns the converted table of an MNXFileResult into source files: an assembly include listing
 * when encryption is on, a MidiTab.h header declaring each table, and a C++ file that builds the
 * EventTab pointer array. All three walk the same ConvertedTable keys, so entries line up in the
 * same order across the files. The option reader maps XML elements onto an NX1QMidiConfig, and the
 * writer emits those same element names for the reader to pick up again.
 */
using NAudio.Midi;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class NX1DefineMIDIProjectWriter : IMIDIProjectWriter<NX1QMidiConfig>
    {
        public void WriteMIDI_Project(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider,
            NX1QMidiConfig config)
        {
        }
        /// <summary>
        /// Writes nothing in SPI flash mode, and nothing unless the result is an MNXFileResult.
        /// Otherwise each output file is opened through the stream provider and closed by its using
        /// block before the next one is opened.
        /// </summary>
        public void WriteMIDI_Define(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider,
            NX1QMidiConfig config)
        {
            if (config.IsSPIFlash)
            {
                return;
            }

            var midiResult = result as MNXFileResult;
            if (midiResult != null)
            {
                if (config.IsEncrypt)
                {
                    // Only encrypted builds get this listing. For each table it writes a '!' line
                    // naming the source event binary, a global read-only object symbol aligned
                    // with .align 2, and an .incbin that pulls Midi_Lib/<name>.bin in under that
                    // label.
                    using (var sw = new StreamWriter(otputStreamProvider.Open(
                        IOUtils.CombineExtension("MidiTab", FileType.MSU_Extension_login))))
                    {
                        foreach (var htm in midiResult.ConvertedTable.Keys)
                        {
                            var name = midiResult.ConvertedTable[htm].Name;

                            sw.WriteLine("\t!" + IOUtils.CombineExtension(midiResult.ConvertedTable[htm].SourceFileName,
                                    FileType.MidiEvent_bin));
                            sw.WriteLine("\t.global\t" + name);
                            sw.WriteLine("\t.section\t.rodata");
                            sw.WriteLine("\t.align\t2");
                            sw.WriteLine("\t.type\t" + name + ", @object");
                            // The .size directive takes the table's Length, the same figure the
                            // header records in its per-file comment.
                            sw.WriteLine(string.Format("\t.size\t{0}, {1}",name, midiResult.ConvertedTable[htm].Length));
                            sw.WriteLine(name + ":");
                            sw.WriteLine("\t.incbin \"Midi_Lib/" + IOUtils.CombineExtension(name, FileType.bin) + "\"");
                        }
                    }
                }

                // The header is written whether or not encryption is on. It sits inside a
                // MIDITAB_H include guard, and MIDI_EVENTTAB_NUMBER holds the table count; for
                // example, three converted files give 3.
                using (var sw = new StreamWriter(otputStreamProvider.Open("MidiTab.h")))
                {
                    sw.WriteLine("#ifndef MIDITAB_H");
                    sw.WriteLine("#define MIDITAB_H");
                    sw.WriteLine();
                    sw.WriteLine("#include \"MidiTabBuild.h\"");
                    sw.WriteLine();
                    sw.WriteLine(string.Format("#define MIDI_EVENTTAB_NUMBER\t{0}", midiResult.ConvertedTable.Keys.Count));
                    foreach (var htm in midiResult.ConvertedTable.Keys)
                    {
                        sw.WriteLine(string.Format("//file name: {0}, length:{1}", IOUtils.CombineExtension(midiResult.ConvertedTable[htm].SourceFileName, FileType.MidiEvent_bin),
                            midiResult.ConvertedTable[htm].Length));
                        // Each table is declared as an extern UINT8 array under the table's Name,
                        // the same name used for the label in the encrypted listing.
                        sw.WriteLine("extern const UINT8 " + midiResult.ConvertedTable[htm].Name + "[];");
                    }
                    sw.WriteLine();
                    sw.WriteLine("#endif");
                }
                // EventTab lists the same names in the same key order, cast to NoteEvent pointers.
                // An index into EventTab therefore picks the table at the same position as in the
                // header.
                using (var sw = new StreamWriter(otputStreamProvider.Open(
                    IOUtils.CombineExtension("MidiArray", FileType.C_Plus))))
                {
                    sw.WriteLine("#include  \"MidiTab.h\"");
                    sw.WriteLine();
                    sw.WriteLine("NoteEvent *const EventTab[] =");
                    sw.WriteLine("{");
                    foreach (var htm in midiResult.ConvertedTable.Keys)
                    {
                        sw.WriteLine("\t(NoteEvent *)" + midiResult.ConvertedTable[htm].Name + ",\t//" +
                                         IOUtils.CombineExtension(midiResult.ConvertedTable[htm].SourceFileName, FileType.MidiEvent_bin));
                    }
                    sw.WriteLine("};");
                }
            }
        }
    }
    // ReSharper disable once InconsistentNaming
    internal class NX1OptionXmlFile : IOptionXmlFile<NX1QMidiConfig>
    {
        /// <summary>
        /// Starts from a fresh NX1 config and overwrites only the fields whose element exists and
        /// parses. A missing or unparsable element leaves the value set by the constructor.
        /// </summary>
        public NX1QMidiConfig Read(XElement xml, int version)
        {
            var config = new NX1QMidiConfig(new List<MIDIConverterFileData>(), null, MaskRomId.NX1, null) { Version = version };

            var systemClock = xml.Element("SystemClock");
            if (systemClock != null && int.TryParse(systemClock.Value, out int tempSystemClock))
            {
                config.SystemClock = tempSystemClock;
            }
            var ge = xml.Element("InitialVolume");
            if (ge != null && int.TryParse(ge.Value, out int tempGain))
            {
                config.InitialVolume = tempGain;
            }
            var pg = xml.Element("PushPullGain");
            if (pg != null && int.TryParse(pg.Value, out int waveShaper))
            {
                config.PushPullGainIndex = waveShaper;
            }
            // Files older than version 5 store a PushPullGain index from 0 to 3, which is remapped
            // onto the newer scale; for example, 1 becomes 5. Values outside 0 to 3 pass through
            // unchanged.
            if (version < 5)
            {
                switch (config.PushPullGainIndex)
                {
                    case 0:
                        config.PushPullGainIndex = 2;
                        break;
                    case 1:
                        config.PushPullGainIndex = 5;
                        break;
                    case 2:
                        config.PushPullGainIndex = 8;
                        break;
                    case 3:
                        config.PushPullGainIndex = 11;
                        break;
                }
            }
            var vo = xml.Element("VoiceOutput");
            // Enum.TryParse accepts the member names that Write produces through ToString, as well
            // as numeric strings.
            if (vo != null && Enum.TryParse(vo.Value, out VoiceOutput voice))
            {
                config.VoiceOutput = voice;
            }
            var nf = xml.Element("NoiseFilter");
            if (nf != null && bool.TryParse(nf.Value, out bool noiseFilter))
            {
                config.NoiseFilter = noiseFilter;
            }
            var midiChannel = xml.Element("MIDIChannel");
            if (midiChannel != null && int.TryParse(midiChannel.Value, out int midiCh))
            {
                config.MIDIChannel = midiCh;
            }
            var osr = xml.Element("OutputSampleRate");
            if (osr != null && int.TryParse(osr.Value, out int outputSampleRate))
            {
                config.OutputSampleRate = outputSampleRate;
            }
            var ps = xml.Element("PitchShift");
            // PitchShift parses as a byte, so negative values or values above 255 are ignored.
            if (ps != null && byte.TryParse(ps.Value, out byte pitchShift))
            {
                config.PitchShift = pitchShift;
            }
            var spiam = xml.Element("SPIAccessMode");
            if (spiam != null && Enum.TryParse(spiam.Value, out SpiAccessMode mode))
            {
                config.SPIAccessMode = mode;
            }
            var cs = xml.Element("ChipSeries");
            if (cs != null && Enum.TryParse(cs.Value, out MidiChipSeries series))
            {
                config.ChipSeries = series;
            }

            var ca = xml.Element("ConvertAllTimbre");
            if (ca != null && bool.TryParse(ca.Value, out bool convertAll))
            {
                config.ConvertAllTimbre = convertAll;
            }
            return config;
        }
        /// <summary>
        /// The section's root name comes from OptionXmlFileNode.ConfigName for the config's chip
        /// family, the same lookup OptionXmlFile uses to find the section on read. Enums are
        /// written as names and bools as True or False, which Read's TryParse calls accept.
        /// </summary>
        public XElement Write(NX1QMidiConfig config)
        {
            var xml = new XElement(OptionXmlFileNode.ConfigName[config.ChipFamily]);
            xml.Add(new XElement("SystemClock") { Value = config.SystemClock.ToString() });
            xml.Add(new XElement("PushPullGain") { Value = config.PushPullGainIndex.ToString() });
            xml.Add(new XElement("InitialVolume") { Value = config.InitialVolume.ToString() });
            xml.Add(new XElement("VoiceOutput") { Value = config.VoiceOutput.ToString() });
            xml.Add(new XElement("NoiseFilter") { Value = config.NoiseFilter.ToString() });
            xml.Add(new XElement("MIDIChannel") { Value = config.MIDIChannel.ToString() });
            xml.Add(new XElement("OutputSampleRate") { Value = config.OutputSampleRate.ToString() });
            xml.Add(new XElement("PitchShift") { Value = config.PitchShift.ToString() });
            xml.Add(new XElement("SPIAccessMode") { Value = config.SPIAccessMode.ToString() });
            xml.Add(new XElement("ChipSeries") { Value = config.ChipSeries.ToString() });
            xml.Add(new XElement("ConvertAllTimbre") { Value = config.ConvertAllTimbre.ToString() });
            return xml;
        }
    }
}
