/*
 * Reads an XML stream whose root is IdbMetaData and turns it into an Idb2XmlFile, which is exposed
 * through the Idb2XmlFile property once construction finishes. The constructor first checks that
 * the required sections are present and that both timestamps parse, and it throws if any check
 * fails. It then builds the result with the private Convert helpers, each of which walks the child
 * elements of one collection. Absent values mostly fall back to defaults, and a malformed entry is
 * replaced by a default-constructed item, so each list has as many items as there are elements. A
 * final pass links every sub-patch and percussion to the parsed source file entry that has the
 * same wave file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Quaneno.Core;
using Version = System.Version;

namespace Quaneno.Audio.Idb2
{
    internal class Idb2XmlFileReader
    {
        /// <summary>
        /// Stays null when the document root is not IdbMetaData, because the constructor returns
        /// early in that case without throwing.
        /// </summary>
        internal Idb2XmlFile Idb2XmlFile { get; }

        #region constructor
        internal Idb2XmlFileReader(Stream stream)
        {
            // Each missing piece only sets this flag, so all the checks run before the single
            // throw below. The references checked here are used after that throw without further
            // null checks.
            var shouldFail = false;
            // XDocument.Load reads the whole stream, so malformed XML throws here, before any of
            // the validity checks run.
            var metaDataElement = XDocument.Load(stream).Element("IdbMetaData");
            if (metaDataElement == null)
            {
                return;
            }

            var versionElement = metaDataElement.Element(nameof(Idb2XmlFile.Version));
            if (versionElement == null)
            {
                shouldFail = true;
            }

            // The null-conditional chain gives null if either the outer InstrumentCollection or
            // its inner Instruments element is missing, and either case fails the file.
            var instrumentCollection = metaDataElement.Element("InstrumentCollection")?.Element("Instruments");
            if (instrumentCollection == null)
            {
                shouldFail = true;
            }

            var percussionCollection = metaDataElement.Element("PercussionCollection")?.Element("Percussions");
            if (percussionCollection == null)
            {
                shouldFail = true;
            }

            // Unlike instruments and percussions, source file entries are the direct children of
            // this element, with no inner wrapper element.
            var sourceFileCollection = metaDataElement.Element("SourceFileCollection");
            if (sourceFileCollection == null)
            {
                shouldFail = true;
            }

            var createTimeString = metaDataElement.Element(nameof(Idb2XmlFile.CreateTime));
            if (createTimeString == null)
            {
                shouldFail = true;
            }

            var lastModifyTimeString = metaDataElement.Element(nameof(Idb2XmlFile.LastModifyTime));
            if (lastModifyTimeString == null)
            {
                shouldFail = true;
            }

            // The Now fallback only keeps TryParse from receiving a null string, because a missing
            // element has already set shouldFail. The text is parsed with the current culture.
            if (!DateTime.TryParse(createTimeString?.Value ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
                out var createTime))
            {
                shouldFail = true;
            }

            if (!DateTime.TryParse(lastModifyTimeString?.Value ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
                out var lastModifyTme))
            {
                shouldFail = true;
            }

            if (shouldFail)
            {
                throw new Exception("The file is invalid .idb2 file.");
            }

            // ToolVersion is converted with failNull set, so a missing or unparsable ToolVersion
            // becomes null, while a bad Version becomes an empty 0.0 Version. ToolName is null
            // when its element is absent.
            Idb2XmlFile = new Idb2XmlFile
            {
                Version = ConvertVersion(versionElement),
                ToolVersion = ConvertVersion(metaDataElement.Element(nameof(Idb2XmlFile.ToolVersion)), true),
                ToolName = metaDataElement.Element(nameof(Idb2XmlFile.ToolName))?.Value,
                Instruments = ConvertInstruments(instrumentCollection),
                Percussions = ConvertPercussions(percussionCollection),
                SourceFiles = ConvertSourceFiles(sourceFileCollection),
                CreateTime = createTime,
                LastModifyTime = lastModifyTme
            };

            // ConvertSubPatchs gives each sub-patch a placeholder WavSourceFile that holds only
            // its file name. This pass replaces it with the fully parsed entry from SourceFiles.
            // The break keeps the first match when names repeat, and a sub-patch with no matching
            // name keeps its placeholder.
            foreach (var subPatche in Idb2XmlFile.Instruments.SelectMany(instrument => instrument.SubPatches))
            {
                foreach (var sourceFile in Idb2XmlFile.SourceFiles.Where(sourceFile => sourceFile.FileName == subPatche.WaveSourceFileName))
                {
                    subPatche.SourceFile = sourceFile;
                    break;
                }
            }

            // Percussions get the same first-match relinking as sub-patches, replacing the
            // placeholder set in ConvertPercussions.
            foreach (var percussion in Idb2XmlFile.Percussions)
            {
                foreach (var sourceFile in Idb2XmlFile.SourceFiles.Where(sourceFile => sourceFile.FileName == percussion.WaveSourceFileName))
                {
                    percussion.SourceFile = sourceFile;
                    break;
                }
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Builds a four-part Version from the Major, Minor, Build and Revision children. A missing
        /// child counts as 0 and a negative value is clamped to 0, so Major 1, Minor -3, no Build
        /// and Revision 7 give 1.0.0.7. A missing element or any unparsable part returns an empty
        /// Version (0.0), or null when failNull is set.
        /// </summary>
        private Version ConvertVersion(XContainer versionElement, bool failNull = false)
        {
            if (versionElement == null)
            {
                if (!failNull)
                {
                    return new Version();
                }

                return null;
            }
            // NumberStyles.Any with the en-US culture accepts thousands separators, so "1,000"
            // parses as 1000.
            if (int.TryParse(versionElement.Element("Major")?.Value ?? "0", NumberStyles.Any,
                    new CultureInfo("en-US"), out var major))
            {
                if (int.TryParse(versionElement.Element("Minor")?.Value ?? "0", NumberStyles.Any,
                        new CultureInfo("en-US"), out var minor))
                {
                    if (int.TryParse(versionElement.Element("Build")?.Value ?? "0", NumberStyles.Any,
                            new CultureInfo("en-US"), out var build))
                    {
                        if (int.TryParse(versionElement.Element("Revision")?.Value ?? "0", NumberStyles.Any,
                                new CultureInfo("en-US"), out var revision))
                        {
                            // The clamping is needed because Version's four-argument constructor
                            // throws on negative components.
                            return new Version(major < 0 ? 0 : major,
                                minor < 0 ? 0 : minor,
                                build < 0 ? 0 : build,
                                revision < 0 ? 0 : revision);
                        }
                    }
                }
            }

            if (!failNull)
            {
                return new Version();
            }

            return null;
        }

        /// <summary>
        /// Walks the direct children in document order. The loop ends at the first node that is not
        /// an element, such as a comment or text, or at once when there are no children. The caller
        /// has already rejected a null collection.
        /// </summary>
        private List<Instrument> ConvertInstruments(XContainer instrumentCollectionElement)
        {
            var instruments = new List<Instrument>();
            for (var instrument = instrumentCollectionElement.FirstNode; instrument is XElement; instrument = instrument.NextNode)
            {
                var el = instrument as XElement;
                var name = (instrument as XElement)!.Element("Name")?.Value ?? string.Empty;
                // Number goes through Convert.ToInt32, which throws FormatException on non-numeric
                // text. So a bad Number ends the whole read, where other bad fields only yield a
                // default item.
                var number = el!.Element("Number")?.Value ?? "0";
                var newInstrument = new Instrument
                {
                    Name = name,
                    Number = Convert.ToInt32(number)
                };
                var subPatchCollectionElement = el.Element("SubPatches");
                // A missing SubPatches element yields an empty list rather than null.
                newInstrument.SubPatches = ConvertSubPatchs(subPatchCollectionElement);
                instruments.Add(newInstrument);
            }

            return instruments;
        }

        /// <summary>
        /// Turns each child element into one SubPatch, so the list has one item per element. Absent
        /// fields take defaults: PCM, HeadTail, false, 0 and HeadOnly. If any present field fails
        /// to parse, the default-constructed SubPatch is added instead, and the remaining fields
        /// are not read.
        /// </summary>
        private List<SubPatch> ConvertSubPatchs(XContainer subPatchCollectionElement)
        {
            var subPatchs = new List<SubPatch>();
            if (subPatchCollectionElement == null)
            {
                return subPatchs;
            }

            for (var subPatchNode = subPatchCollectionElement.FirstNode;
                 subPatchNode is XElement;
                 subPatchNode = subPatchNode.NextNode)
            {
                var subPatch = subPatchNode as XElement;
                var newSubPatch = new SubPatch();
                var waveSourceFileName = subPatch!.Element("WaveSourceFileName")?.Value ?? string.Empty;
                // Enum.TryParse without the ignoreCase flag is case-sensitive here. It also
                // accepts numeric text, so "1" maps to the value 1 even if no member defines it.
                if (!Enum.TryParse(subPatch!.Element("HeadAudioSourceEncodeMode")?.Value ?? "PCM",
                    out VoiceEncodingFactor hasAes))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                if (!Enum.TryParse(subPatch!.Element("TailAudioSourceEncodeMode")?.Value ?? "PCM",
                    out VoiceEncodingFactor tailAes))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                if (!Enum.TryParse(subPatch!.Element("UsedWaveMode")?.Value ?? "HeadTail",
                    out PatchBase.SourceWaveMode usedWaveMode))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                // bool.TryParse matches "true" and "false" ignoring case. Text such as "1" or
                // "yes" fails and turns the whole sub-patch into a default one.
                if (!bool.TryParse(subPatch!.Element("HasLoop")?.Value ?? "false",
                    out var hasLoop))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                if (!long.TryParse(subPatch!.Element("LoopStart")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var nLoopStart))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }
                if (!long.TryParse(subPatch!.Element("LoopEnd")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var nLoopEnd))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                if (!int.TryParse(subPatch!.Element("MinPitch")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var minPitch))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }
                if (!int.TryParse(subPatch!.Element("MaxPitch")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var maxPitch))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }
                if (!int.TryParse(subPatch!.Element("BasePitch")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var basePitch))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }
                if (!double.TryParse(subPatch!.Element("SynthesizedWavTime")?.Value ?? "0.0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var wavTime))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                if (!Enum.TryParse(subPatch!.Element("Mode")?.Value ?? "HeadOnly",
                    out EnvelopeMode mode))
                {
                    subPatchs.Add(newSubPatch);
                    continue;
                }

                // Assignment starts only after every field has parsed, so a sub-patch is either
                // fully populated or left entirely default.
                newSubPatch.HeadAudioSourceEncodeMode = hasAes;
                newSubPatch.TailAudioSourceEncodeMode = tailAes;
                newSubPatch.UsedWaveMode = usedWaveMode;
                newSubPatch.HasLoop = hasLoop;
                newSubPatch.LoopStart = nLoopStart;
                newSubPatch.LoopEnd = nLoopEnd;
                newSubPatch.WaveSourceFileName = waveSourceFileName;
                // This placeholder carries only the name. The constructor's linking pass later
                // swaps in the parsed source file entry with the same name, if there is one.
                newSubPatch.SourceFile = new WavSourceFile
                {
                    FileName = waveSourceFileName
                };
                newSubPatch.MinPitch = minPitch;
                newSubPatch.MaxPitch = maxPitch;
                newSubPatch.BasePitch = basePitch;
                newSubPatch.SynthesizedWavTime = wavTime;
                newSubPatch.Mode = mode;
                // A missing range element leaves its property null, whereas a missing amplitude
                // list below becomes an empty list.
                newSubPatch.ADSectionRange = ConvertRange(subPatch.Element("ADSectionRange"));
                newSubPatch.SustainSectionRange = ConvertRange(subPatch.Element("SustainSectionRange"));
                newSubPatch.ReleaseSectionRange = ConvertRange(subPatch.Element("ReleaseSectionRange"));
                newSubPatch.ReleaseRange = ConvertTimeRange(subPatch.Element("ReleaseRange"));
                newSubPatch.DefaultOriginalAmplitudePoints =
                    ConvertAmplitudeNodes(subPatch.Element("DefaultOriginalAmplitudePoints"));
                newSubPatch.OriginalAmplitudePoints =
                    ConvertAmplitudeNodes(subPatch.Element("OriginalAmplitudePoints"));
                newSubPatch.DefaultSynthesizedAmplitudePoints =
                    ConvertAmplitudeNodes(subPatch.Element("DefaultSynthesizedAmplitudePoints"));
                newSubPatch.SynthesizedAmplitudePoints =
                    ConvertAmplitudeNodes(subPatch.Element("SynthesizedAmplitudePoints"));
                subPatchs.Add(newSubPatch);
            }

            return subPatchs;
        }

        /// <summary>
        /// Reads StartIndex and EndIndex as longs, with a missing child counting as 0, so an empty
        /// element gives Range(0, 0). It returns null when the element is missing or either value
        /// fails to parse, and it does not check that start comes before end.
        /// </summary>
        private Range ConvertRange(XContainer rangeElement)
        {
            if (rangeElement != null)
            {
                if (!long.TryParse(rangeElement.Element("StartIndex")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var start))
                {
                    return null;
                }
                if (!long.TryParse(rangeElement.Element("EndIndex")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var end))
                {
                    return null;
                }

                return new Range(start, end);
            }

            return null;
        }

        /// <summary>
        /// Mirrors ConvertRange but reads StartTime and EndTime as longs into a TimeRange. A
        /// missing element or an unparsable value gives null.
        /// </summary>
        private TimeRange ConvertTimeRange(XContainer rangeElement)
        {
            if (rangeElement != null)
            {
                if (!long.TryParse(rangeElement.Element("StartTime")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var start))
                {
                    return null;
                }
                if (!long.TryParse(rangeElement.Element("EndTime")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var end))
                {
                    return null;
                }

                return new TimeRange(start, end);
            }

            return null;
        }

        /// <summary>
        /// Produces one AmplitudeNode per child element, with defaults of Line, 0.0 and 0.0 for
        /// absent fields. An entry with a field that fails to parse becomes a default
        /// AmplitudeNode, so positions in the list still line up with the XML.
        /// </summary>
        private List<AmplitudeNode> ConvertAmplitudeNodes(XContainer amplitudeNodeElement)
        {
            var result = new List<AmplitudeNode>();
            if (amplitudeNodeElement == null)
            {
                return result;
            }

            for (var amplitudeNode = amplitudeNodeElement.FirstNode;
                 amplitudeNode is XElement;
                 amplitudeNode = amplitudeNode.NextNode)
            {
                var amplitudeNodeItem = amplitudeNode as XElement;
                if (Enum.TryParse(amplitudeNodeItem!.Element("Type")?.Value ?? "Line", out AmplitudeNodeType type))
                {
                    if (double.TryParse(amplitudeNodeItem!.Element("Time")?.Value ?? "0.0",
                        NumberStyles.Any, new CultureInfo("en-US"), out var time))
                    {
                        if (double.TryParse(amplitudeNodeItem!.Element("Percentage")?.Value ?? "0.0",
                            NumberStyles.Any, new CultureInfo("en-US"), out var percentage))
                        {
                            result.Add(new AmplitudeNode { Percentage = percentage, Time = time, Type = type });
                            // The continue skips the fallback add below, so each element adds
                            // exactly one node.
                            continue;
                        }
                    }
                }

                result.Add(new AmplitudeNode());
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as ConvertSubPatchs but reads Name and Number instead of the
        /// pitch fields. Number is parsed with TryParse here, so a bad value yields a default
        /// percussion rather than an exception. The constructor has already ensured the argument is
        /// not null.
        /// </summary>
        private List<Percussion> ConvertPercussions(XContainer percussionCollectionElement)
        {
            var percussions = new List<Percussion>();
            for (var percussion = percussionCollectionElement.FirstNode;
                percussion is XElement;
                percussion = percussion.NextNode)
            {
                var per = percussion as XElement;
                var newPercussion = new Percussion();
                var waveSourceFileName = per!.Element("WaveSourceFileName")?.Value ?? string.Empty;
                var name = per!.Element("Name")?.Value ?? string.Empty;
                if (!Enum.TryParse(per!.Element("HeadAudioSourceEncodeMode")?.Value ?? "PCM",
                    out VoiceEncodingFactor hasAes))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!Enum.TryParse(per!.Element("TailAudioSourceEncodeMode")?.Value ?? "PCM",
                    out VoiceEncodingFactor tailAes))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!Enum.TryParse(per!.Element("UsedWaveMode")?.Value ?? "HeadTail",
                    out PatchBase.SourceWaveMode usedWaveMode))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!bool.TryParse(per!.Element("HasLoop")?.Value ?? "false",
                    out var hasLoop))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!long.TryParse(per!.Element("LoopStart")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var nLoopStart))
                {
                    percussions.Add(newPercussion);
                    continue;
                }
                if (!long.TryParse(per!.Element("LoopEnd")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var nLoopEnd))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!int.TryParse(per!.Element("Number")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var number))
                {
                    percussions.Add(newPercussion);
                    continue;
                }
                if (!double.TryParse(per!.Element("SynthesizedWavTime")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var wavTime))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                if (!Enum.TryParse(per!.Element("Mode")?.Value ?? "HeadOnly",
                    out EnvelopeMode mode))
                {
                    percussions.Add(newPercussion);
                    continue;
                }

                newPercussion.HeadAudioSourceEncodeMode = hasAes;
                newPercussion.TailAudioSourceEncodeMode = tailAes;
                newPercussion.UsedWaveMode = usedWaveMode;
                newPercussion.HasLoop = hasLoop;
                newPercussion.LoopStart = nLoopStart;
                newPercussion.LoopEnd = nLoopEnd;
                newPercussion.WaveSourceFileName = waveSourceFileName;
                newPercussion.SourceFile = new WavSourceFile
                {
                    FileName = waveSourceFileName
                };
                newPercussion.SynthesizedWavTime = wavTime;
                newPercussion.Mode = mode;
                newPercussion.Name = name;
                newPercussion.Number = number;
                newPercussion.ADSectionRange = ConvertRange(per.Element("ADSectionRange"));
                newPercussion.SustainSectionRange = ConvertRange(per.Element("SustainSectionRange"));
                newPercussion.ReleaseSectionRange = ConvertRange(per.Element("ReleaseSectionRange"));
                newPercussion.ReleaseRange = ConvertTimeRange(per.Element("ReleaseRange"));
                newPercussion.DefaultOriginalAmplitudePoints =
                    ConvertAmplitudeNodes(per.Element("DefaultOriginalAmplitudePoints"));
                newPercussion.OriginalAmplitudePoints =
                    ConvertAmplitudeNodes(per.Element("OriginalAmplitudePoints"));
                newPercussion.DefaultSynthesizedAmplitudePoints =
                    ConvertAmplitudeNodes(per.Element("DefaultSynthesizedAmplitudePoints"));
                newPercussion.SynthesizedAmplitudePoints =
                    ConvertAmplitudeNodes(per.Element("SynthesizedAmplitudePoints"));
                percussions.Add(newPercussion);
            }

            return percussions;
        }

        /// <summary>
        /// Every entry is created as a WavSourceFile. If any field fails to parse, an empty
        /// WavSourceFile without the parsed FileName is added instead, so the constructor's linking
        /// by name will not select that entry for its intended file.
        /// </summary>
        private List<SourceFile> ConvertSourceFiles(XContainer sourceFileCollectionElement)
        {
            var sourceFiles = new List<SourceFile>();
            for (var sourceFile = sourceFileCollectionElement.FirstNode;
                sourceFile is XElement;
                sourceFile = sourceFile.NextNode)
            {
                var sourceFileItem = sourceFile as XElement;
                // The file name is read before the numeric checks but is stored only when all of
                // them succeed.
                var fileName = sourceFileItem!.Element("FileName")?.Value ?? string.Empty;
                if (!bool.TryParse(sourceFileItem!.Element("HasLoop")?.Value ?? "false",
                    out var hasLoop))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }

                if (!int.TryParse(sourceFileItem!.Element("Length")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var length))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }
                if (!int.TryParse(sourceFileItem!.Element("SampleRate")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var sampleRate))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }
                if (!int.TryParse(sourceFileItem!.Element("LoopStartingPoint")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var loopStartingPoint))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }
                if (!int.TryParse(sourceFileItem!.Element("LoopEndingPoint")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var loopEndingPoint))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }
                if (!int.TryParse(sourceFileItem!.Element("BasePitch")?.Value ?? "0",
                    NumberStyles.Any, new CultureInfo("en-US"), out var basePitch))
                {
                    sourceFiles.Add(new WavSourceFile());
                    continue;
                }

                // Missing numeric children default to 0 and a missing HasLoop defaults to false,
                // so an element holding only FileName still yields a usable entry.
                sourceFiles.Add(new WavSourceFile
                {
                    FileName = fileName,
                    BasePitch = basePitch,
                    LoopEndingPoint = loopEndingPoint,
                    LoopStartingPoint = loopStartingPoint,
                    SampleRate = sampleRate,
                    Length = length,
                    HasLoop = hasLoop
                });
            }

            return sourceFiles;
        }
        #endregion
    }
}
