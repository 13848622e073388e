/*
 * Reads a SoundFont 2 file and rewrites its presets as an IDB2 package of instruments, percussions
 * and WAV source files. The constructor parses straight away: SF2Parser picks the presets, and
 * GetInstrumentGenerator turns each instrument zone into a SubPatchInfo holding its key range,
 * loop points, envelope, vibrato and raw 16-bit sample bytes. ConvertToIdb2 can then be called to
 * write every named sample as a WAV into a temporary directory. It builds the XML model with
 * SubPatchConvert and saves the package. The parsed list is kept in _patchInfoList between the two
 * steps, so one converter can produce several output files from one parse.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb3;
using Quaneno.Audio.Midi;
using Quaneno.Audio.SoundFont;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneratorEnum = NAudio.SoundFont.GeneratorEnum;


namespace Quaneno.Audio.Idb2
{
    public class SF2ToIDB2Converter
    {
        public const string ExtensienName = ".sf2";
        private readonly string _sf2FilePath;
        private NAudio.SoundFont.SoundFont _soundFont;
        private List<PatchInfo> _patchInfoList;
        private const int SustainTime = 20;
        private const int MinTimeBase = 15;

        /// <summary>
        /// Smallest positive double, so comparing an absolute difference against it with "&lt;" is
        /// true only for an exact match, and "&gt;" for any nonzero value.
        /// </summary>
        internal const double TOLERANCE = 5e-324;
        /// <summary>
        /// Vibrato rates and depths that the output format can express; SubPatchConvert stores the
        /// 1-based index of the nearest entry, not the value itself.
        /// </summary>
        private static readonly double[] VibratoFrequencyArray = new double[] { 1.5, 2, 3, 4, 5, 6, 7, 8, 12, 16 };
        private static readonly double[] VibratoPitchArray = new double[] { 25, 50, 75, 100, 125, 150, 175, 200 };

        /// <summary>
        /// One kept preset; melodic presets become one Patch, while a percussion preset is split
        /// into one Patch per sample zone.
        /// </summary>
        private class PatchInfo
        {
            public int Bank { get; set; }
            public int PatchNumber { get; set; }
            public string PatchName { get; set; }
            public bool IsPercussion { get; set; }
            public List<SubPatchInfo> SubPatchInfo { get; } = new List<SubPatchInfo>();
        }

        /// <summary>
        /// One instrument zone. Its defaults (keys 24–119, full volume, short timbre) hold for any
        /// value that no generator in the zone overrides.
        /// </summary>
        private class SubPatchInfo
        {
            public string SubPatchName { get; set; }
            /// <summary>
            /// Stays true unless the zone's sustain level ends above 0.2; it decides whether
            /// SubPatchConvert adds a held sustain segment.
            /// </summary>
            public bool ShortTimber { get; set; } = true;
            public bool HasLoopPlay { get; set; }
            public int MinPitch { get; set; } = 24;
            public int MaxPitch { get; set; } = 119;
            public int StartLoop { get; set; }
            public int EndLoop { get; set; }
            public int SampleRate { get; set; }
            /// <summary>
            /// Number of 16-bit samples, that is, the byte count of WaveData divided by two.
            /// </summary>
            public long WaveLength { get; set; }
            public int BasePitch { get; set; }
            /// <summary>
            /// Zero means no OverridingRootKey generator was seen, and BasePitch is then used
            /// instead.
            /// </summary>
            public int Rootkey { get; set; }
            public double InitialVolume { get; set; } = 1;
            /// <summary>
            /// Raw little-endian 16-bit PCM bytes copied straight from the SoundFont sample data.
            /// </summary>
            public List<byte> WaveData { get; } = new List<byte>();
            public EnvelopeInfo EnvelopeInfo { get; set; } = new EnvelopeInfo();
            public VibratoInfo VibratoInfo { get; } = new VibratoInfo();
        }

        /// <summary>
        /// Envelope times are in milliseconds and Sustain is a linear level in 0..1, as converted
        /// from SF2 timecents and centibels in GetInstrumentGenerator.
        /// </summary>
        private class EnvelopeInfo
        {
            public double Attack { get; set; }
            public double Decay { get; set; }
            public double Sustain { get; set; } = 1;
            public double Release { get; set; }
            public double HeadWaveTime { get; set; }

            /// <summary>
            /// A member-wise copy is a full copy here because every member is a double; it lets a
            /// global zone's envelope be inherited without later zones changing it.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// Delay in milliseconds, Frequency in hertz, Pitch as the absolute LFO-to-pitch amount in
        /// cents.
        /// </summary>
        private class VibratoInfo
        {
            public double Delay { get; set; }
            public double Frequency { get; set; }
            public double Pitch { get; set; }
        }

        /// <summary>
        /// Parsing happens in the constructor, so a missing or malformed file, or a null preset,
        /// fails here rather than in ConvertToIdb2.
        /// </summary>
        public SF2ToIDB2Converter(string  sf2FilePath)
        {
            _sf2FilePath = sf2FilePath;
            SF2Parser();
        }

        /// <summary>
        /// Keeps only bank 0 (melodic) presets and a bank 128 preset named "Standard" (any letter
        /// case), which is flagged as percussion; all other banks are skipped.
        /// </summary>
        private void SF2Parser()
        {
            _soundFont = new NAudio.SoundFont.SoundFont(_sf2FilePath);
            _patchInfoList = new List<PatchInfo>();
            foreach (var preset in _soundFont.Presets)
            {
                if (preset == null)
                {
                    throw new System.ArgumentException("SF2 preset is empty.");
                }

                var isPercussion =
                    preset.Bank == 128 && string.Compare(preset.Name, "Standard", System.StringComparison.OrdinalIgnoreCase) == 0;
                if (preset.Bank != 0 && !isPercussion)
                {
                    continue;
                }

                var patchInfo = new PatchInfo
                {
                    Bank = preset.Bank, PatchNumber = preset.PatchNumber, IsPercussion = isPercussion,
                    PatchName = preset.Name
                };
                // The loop body is empty on purpose: enumerating the query is what runs
                // GetInstrumentGenerator for every generator of every preset zone, and the
                // filtered results are discarded.
                foreach (var generator in preset.Zones.SelectMany(zone => zone.Generators, (zone, generator) => new {zone, generator})
                    .Where(a => !GetInstrumentGenerator(a.generator, ref patchInfo)).Select(a => a.generator))
                {
                }

                _patchInfoList.Add(patchInfo);
            }

            // List.Sort is not stable, so two kept presets with the same patch number, such as
            // bank 0 patch 0 and the bank 128 drum kit, may end up in either order.
            _patchInfoList.Sort((x, y) => x.PatchNumber.CompareTo(y.PatchNumber));
        }

        /// <summary>
        /// Returns false for anything but an Instrument generator. For an instrument it appends one
        /// SubPatchInfo per non-empty zone to patchInfo.SubPatchInfo and returns true.
        /// </summary>
        private bool GetInstrumentGenerator(NAudio.SoundFont.Generator generator, ref PatchInfo patchInfo)
        {
            if (generator.GeneratorType != GeneratorEnum.Instrument)
            {
                return false;
            }

            var instrument = generator.Instrument;
            // Envelope values from a zone without a sample (an SF2 global zone) are copied here
            // and become the starting envelope of every zone after it; vibrato and key range are
            // not inherited.
            EnvelopeInfo globalEnvelopeInfo = new EnvelopeInfo();
            foreach (var zone in instrument.Zones)
            {
                if (!zone.Generators.Any())
                {
                    continue;
                }

                var hasSample = false;
                var subPatchInfo = new SubPatchInfo();
                var envelopeInfo = globalEnvelopeInfo.Clone() as EnvelopeInfo;
                foreach (var zoneGenerator in zone.Generators)
                {
                    switch (zoneGenerator.GeneratorType)
                    {
                        case GeneratorEnum.DelayModulationLFO:
                            // Timecents to milliseconds: an amount of 0 gives 1000 ms, and -1200
                            // halves it to 500 ms. The attack, decay and release cases below use
                            // the same formula.
                            subPatchInfo.VibratoInfo.Delay = System.Math.Pow(2.0, zoneGenerator.Int16Amount / 1200.0) * 1000;
                            break;
                        case GeneratorEnum.FrequencyModulationLFO:
                            // Absolute cents to hertz; each 1200 added doubles the rate.
                            subPatchInfo.VibratoInfo.Frequency = System.Math.Pow(2.0, zoneGenerator.Int16Amount / 1200.0) * 8.176;
                            break;
                        case GeneratorEnum.ModulationLFOToPitch:
                            subPatchInfo.VibratoInfo.Pitch = System.Math.Abs(zoneGenerator.Int16Amount);
                            break;
                        case GeneratorEnum.AttackVolumeEnvelope:
                            envelopeInfo.Attack = System.Math.Pow(2.0, zoneGenerator.Int16Amount / 1200.0) * 1000;
                            break;
                        case GeneratorEnum.DecayVolumeEnvelope:
                            envelopeInfo.Decay = System.Math.Pow(2.0, zoneGenerator.Int16Amount / 1200.0) * 1000;
                            break;
                        case GeneratorEnum.SustainVolumeEnvelope:
                            // Centibels of attenuation to a linear level: 0 keeps 1.0, 200 gives
                            // 0.1 and 60 gives about 0.5.
                            envelopeInfo.Sustain = System.Math.Pow(10, -zoneGenerator.Int16Amount / 200.0);
                            break;
                        case GeneratorEnum.ReleaseVolumeEnvelope:
                            envelopeInfo.Release = System.Math.Pow(2.0, zoneGenerator.Int16Amount / 1200.0) * 1000;
                            break;
                        case GeneratorEnum.KeyRange:
                            var min = zoneGenerator.LowByteAmount;
                            var max = zoneGenerator.HighByteAmount;
                            // A reversed range is swapped before both ends are clamped to 24..119;
                            // for example low 10, high 127 becomes 24..119, and low 0, high 12
                            // becomes 24..24.
                            if (min > max)
                            {
                                var temp = min;
                                min = max;
                                max = temp;
                            }

                            subPatchInfo.MinPitch = min < 24 ? 24 : min;
                            if (min > 119)
                            {
                                subPatchInfo.MinPitch = 119;
                            }

                            subPatchInfo.MaxPitch = max > 119 ? 119 : max;
                            if (max < 24)
                            {
                                subPatchInfo.MaxPitch = 24;
                            }

                            break;
                        case GeneratorEnum.InitialAttenuation:
                            // Attenuation scaled by 0.4 before the centibel conversion; an amount
                            // of 500 gives 10^(-1) = 0.1.
                            subPatchInfo.InitialVolume = System.Math.Pow(10, -zoneGenerator.Int16Amount * 0.4 / 200.0);
                            break;
                        case GeneratorEnum.SampleModes:
                            // Any nonzero sample mode counts as looping.
                            subPatchInfo.HasLoopPlay = zoneGenerator.Int16Amount != 0;
                            break;
                        case GeneratorEnum.OverridingRootKey:
                            subPatchInfo.Rootkey = zoneGenerator.LowByteAmount;
                            break;
                        case GeneratorEnum.SampleID:
                            {
                                var sampleHeader = zoneGenerator.SampleHeader;
                                // An end loop beyond the sample end is pulled back to the end
                                // before offsets are taken, so EndLoop below never points past the
                                // copied data.
                                if (sampleHeader.EndLoop > sampleHeader.End)
                                {
                                    sampleHeader.EndLoop = sampleHeader.End;
                                }

                                subPatchInfo.SubPatchName = sampleHeader.SampleName;
                                subPatchInfo.SampleRate = (int)sampleHeader.SampleRate;
                                if (sampleHeader.OriginalPitch < 24)
                                {
                                    subPatchInfo.BasePitch = 24;
                                }
                                else if (sampleHeader.OriginalPitch > 119)
                                {
                                    subPatchInfo.BasePitch = 119;
                                }
                                else
                                {
                                    subPatchInfo.BasePitch = sampleHeader.OriginalPitch;
                                }

                                // Loop points are made relative to the sample start, and EndLoop
                                // becomes the last sample inside the loop; Start 1000, StartLoop
                                // 1200, EndLoop 1800 gives 200 and 799.
                                subPatchInfo.StartLoop = (int)(sampleHeader.StartLoop - sampleHeader.Start);
                                subPatchInfo.EndLoop = (int)(sampleHeader.EndLoop - sampleHeader.Start) - 1;
                                // Start, End and the loop points count 16-bit samples, so byte
                                // offsets and lengths are doubled.
                                var sampleLength = (sampleHeader.End - sampleHeader.Start) * 2;
                                var offsetInSampleData = sampleHeader.Start * 2 + 12; // count sizeof data chunk = 12
                                for (var index = offsetInSampleData;
                                    index < offsetInSampleData + sampleLength;
                                    index++)
                                {
                                    subPatchInfo.WaveData.Add(_soundFont.SampleData[(int)index]);
                                }

                                subPatchInfo.WaveLength = subPatchInfo.WaveData.Count / 2;
                                hasSample = true;
                            }
                            break;
                    }
                }


                // A zone with no SampleID is treated as the global zone: its envelope is saved for
                // later zones. It is still added below with a null SubPatchName, which
                // ConvertToIdb2 filters out.
                if (!hasSample)
                {
                    globalEnvelopeInfo = envelopeInfo.Clone() as EnvelopeInfo;
                }

                subPatchInfo.EnvelopeInfo = envelopeInfo.Clone() as EnvelopeInfo;

                if (subPatchInfo.EnvelopeInfo?.Sustain > 0.2)
                {
                    subPatchInfo.ShortTimber = false;
                }

                // Length of the part played before any loop: up to the loop start when looping,
                // otherwise the whole sample.
                var headWaveTime = MidiEventHelper.SampleToTime(subPatchInfo.HasLoopPlay
                    ? subPatchInfo.StartLoop
                    : subPatchInfo.WaveLength, subPatchInfo.SampleRate);
                // The stored head time is never below 15, while the attack clamp below uses the
                // unfloored value; a loop starting at sample 0 forces the attack to 0.
                subPatchInfo.EnvelopeInfo.HeadWaveTime = headWaveTime > 15.0 ? headWaveTime : 15.0;

                if (subPatchInfo.EnvelopeInfo.Attack > headWaveTime)
                {
                    subPatchInfo.EnvelopeInfo.Attack = headWaveTime;
                }

                // Attacks shorter than 15 are dropped to 0, which also makes SubPatchConvert leave
                // out its initial silent node.
                if (subPatchInfo.EnvelopeInfo.Attack < 15.0)
                {
                    subPatchInfo.EnvelopeInfo.Attack = 0.0;
                }

                // Decay and release are floored at 15 so the envelope segments built later always
                // have length.
                subPatchInfo.EnvelopeInfo.Decay = subPatchInfo.EnvelopeInfo.Decay > 15 ? subPatchInfo.EnvelopeInfo.Decay : 15;
                subPatchInfo.EnvelopeInfo.Release = subPatchInfo.EnvelopeInfo.Release > 15 ? subPatchInfo.EnvelopeInfo.Release : 15;
                patchInfo.SubPatchInfo.Add(subPatchInfo);
            }

            return true;
        }

        /// <summary>
        /// Overwrites newIdbPath if it exists, writes each named sample as a WAV in a fresh temp
        /// directory, builds the XML model, saves the package and only then removes the temp
        /// directory.
        /// </summary>
        public void ConvertToIdb2(string newIdbPath)
        {
            if (File.Exists(newIdbPath))
            {
                File.Delete(newIdbPath);
            }

            var idb3XmlFile = new Idb3XmlFile();
            var toolInformation = new ToolInformation
            {
                Name = "SoundFont2",
                Version = new System.Version(1, 0, 0, 0)
            };

            var tempDirectory = TempFileManager.CreateTempDirectory();
            var idb3File = new Idb3File();
            var waveFileList = new List<string>();
            var patchList = new List<Patch>();
            var percussionList = new List<Patch>();
            var sourceList = new List<Idb3.SourceFile>();
            foreach (var patchInfo in _patchInfoList)
            {
                if (patchInfo.IsPercussion)
                {
                    // Only samples with a name and a lowest key strictly between 24 and 119 become
                    // percussions, so zones clamped to an end of that range are left out.
                    foreach (var subPatchInfo in patchInfo.SubPatchInfo.Where(subPatchInfo =>
                        subPatchInfo.SubPatchName != null && subPatchInfo.MinPitch > 24 && subPatchInfo.MinPitch < 119))
                    {
                        var waveFilePath = GetWaveFilePath(tempDirectory,
                            subPatchInfo.SubPatchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav));
                        // Bytes are reinterpreted as 16-bit samples; an odd trailing byte is
                        // dropped by the integer division.
                        var waveBuffer = new short[subPatchInfo.WaveData.Count / 2];
                        System.Buffer.BlockCopy(subPatchInfo.WaveData.ToArray(), 0, waveBuffer, 0, waveBuffer.Length * 2);
                        var waveFile = new WavFile(subPatchInfo.SampleRate, waveBuffer, null);
                        waveFile.ToWaveFile(waveFilePath);
                        waveFileList.Add(waveFilePath);
                        var sourceFile = new Idb3.SourceFile
                        {
                            Name = subPatchInfo.SubPatchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav),
                            SampleRate = subPatchInfo.SampleRate,
                            Length = (int)subPatchInfo.WaveLength,
                            BasePitch = subPatchInfo.Rootkey == 0
                                ? subPatchInfo.BasePitch.ToString()
                                : subPatchInfo.Rootkey.ToString(),
                            LoopRange = new Range(subPatchInfo.StartLoop, subPatchInfo.EndLoop)
                        };

                        sourceList.Add(sourceFile);
                        var percussion = new Patch
                        {
                            Name = sourceFile.Name,
                            Number = subPatchInfo.MinPitch
                        };

                        var subPatch = SubPatchConvert(true, percussion, subPatchInfo, sourceFile);
                        percussion.SubPatches.Add(subPatch);
                        percussionList.Add(percussion);
                    }
                }
                else
                {
                    var patch = new Patch
                    {
                        Name = patchInfo.PatchName,
                        Number = patchInfo.PatchNumber
                    };

                    // Null names are the global zones recorded by GetInstrumentGenerator, which
                    // carry no wave data.
                    foreach (var subPatchInfo in patchInfo.SubPatchInfo.Where(subPatchInfo => subPatchInfo.SubPatchName != null))
                    {
                        var waveFilePath = GetWaveFilePath(tempDirectory,
                            subPatchInfo.SubPatchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav));
                        var waveBuffer = new short[subPatchInfo.WaveData.Count / 2];
                        System.Buffer.BlockCopy(subPatchInfo.WaveData.ToArray(), 0, waveBuffer, 0, waveBuffer.Length * 2);
                        var waveFile = new WavFile(subPatchInfo.SampleRate, waveBuffer, null);
                        waveFile.ToWaveFile(waveFilePath);
                        waveFileList.Add(waveFilePath);
                        var sourceFile = new Idb3.SourceFile
                        {
                            Name = subPatchInfo.SubPatchName + "." + EnumEx.GetFileTypeExtension(FileType.Wav),
                            SampleRate = subPatchInfo.SampleRate,
                            Length = (int)subPatchInfo.WaveLength,
                            BasePitch = subPatchInfo.Rootkey == 0
                                ? subPatchInfo.BasePitch.ToString()
                                : subPatchInfo.Rootkey.ToString(),
                            LoopRange = new Range(subPatchInfo.StartLoop, subPatchInfo.EndLoop)
                        };

                        sourceList.Add(sourceFile);
                        var subPatch = SubPatchConvert(false, patch, subPatchInfo, sourceFile);
                        patch.SubPatches.Add(subPatch);
                    }

                    patchList.Add(patch);
                }
            }

            idb3XmlFile.ToolInformation = toolInformation;
            idb3XmlFile.Instruments = patchList;
            idb3XmlFile.Percussions = percussionList;
            idb3XmlFile.SourceFiles = sourceList;
            // Wave files are registered before the XML is saved and the package written; the temp
            // directory is deleted only after the save.
            idb3File.AddWaveSourceFiles(waveFileList);
            idb3File.SaveIdbFile(idb3XmlFile);
            idb3File.Save(newIdbPath);
            IOUtils.SafeDeleteDirectory(tempDirectory);
        }

        /// <summary>
        /// Builds one IDB sub-patch from a zone: its playback mode, pitch range, PCM encodings,
        /// amplitude curve, synthesis envelope and vibrato.
        /// </summary>
        private static Idb3.SubPatch SubPatchConvert(bool isPercussion, Patch patch, SubPatchInfo subPatchInfo, Idb3.SourceFile sourceFile)
        {
            var subPatch = new Idb3.SubPatch
            {
                Name = isPercussion ? patch.Name : patch.Name + "_" + sourceFile.BasePitch
            };

            if (subPatchInfo.HasLoopPlay)
            {
                // A looping sample whose loop starts within its first 4 samples has no usable head
                // and is played as tail only; other loops keep a head before the tail.
                subPatch.SynthesizeMode = subPatchInfo.StartLoop < 4 ? ConvertSourceWaveModeToString(SourceWaveMode.TailOnly) : ConvertSourceWaveModeToString(SourceWaveMode.HeadTail);
            }
            else
            {
                subPatch.SynthesizeMode = ConvertSourceWaveModeToString(SourceWaveMode.HeadOnly);
            }

            if (isPercussion)
            {
                // Percussion sub-patches take the patch number, which is the zone's first key, as
                // their pitch, with both range ends written as "0".
                subPatch.BasePitch = patch.Number.ToString();
                subPatch.MinPitch = System.Convert.ToString(0);
                subPatch.MaxPitch = System.Convert.ToString(0);
            }
            else
            {
                subPatch.BasePitch = sourceFile.BasePitch;
                subPatch.MinPitch = subPatchInfo.MinPitch.ToString();
                subPatch.MaxPitch = subPatchInfo.MaxPitch.ToString();
            }

            subPatch.SourceFile = sourceFile.Name;
            subPatch.EncodingMode.NY7EncodingFactor = new HeadTailEncodingFactor
            {
                HeadEncodingFactor = "PCM",
                TailEncodingFactor = "PCM"
            };

            subPatch.EncodingMode.NY6EncodingFactor = new HeadTailEncodingFactor
            {
                HeadEncodingFactor = "PCM",
                TailEncodingFactor = "PCM"
            };

            subPatch.EncodingMode.NXPEncodingFactor = new HeadTailEncodingFactor
            {
                HeadEncodingFactor = "PCM",
                TailEncodingFactor = "PCM"
            };

            subPatch.LoopRange = new Range(subPatchInfo.StartLoop, subPatchInfo.EndLoop);
            // Duration of one sample period in milliseconds; at 44100 Hz this is about 0.0227,
            // which Math.Ceiling turns into 1.
            var extraPointTime = 1000d / (sourceFile.SampleRate - 1);
            // InitialVolume 0.1 gives a source volume of 10 on the 0–100 scale.
            var insVolume = 100 * subPatchInfo.InitialVolume;
            subPatch.SourceNodes = new List<AmplitudeNode>();
            // A zero attack starts the curve at full volume; otherwise a silent node at time 0
            // ramps up to the attack node.
            if (System.Math.Abs(subPatchInfo.EnvelopeInfo.Attack) > TOLERANCE)
            {
                subPatch.SourceNodes.Add(new AmplitudeNode(0, 0, AmplitudeNodeType.Line));
            }


            subPatch.SourceNodes.Add(new AmplitudeNode(subPatchInfo.EnvelopeInfo.Attack, insVolume, AmplitudeNodeType.Line));
            // The last node sits just past the end of the wave data, keeping the volume flat from
            // the end of the attack to the end of the sample.
            subPatch.SourceNodes.Add(new AmplitudeNode(MidiEventHelper.SampleToTime(subPatchInfo.WaveData.Count / 2, sourceFile.SampleRate - 1) + System.Math.Ceiling(extraPointTime), insVolume, AmplitudeNodeType.Line));

            // The literal must match what ConvertSourceWaveModeToString returns for HeadOnly.
            if (subPatch.SynthesizeMode == "HeadOnly")
            {
                subPatch.SynthesizeNodes.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
                subPatch.SynthesizeNodes.Add(new AmplitudeNode(subPatchInfo.EnvelopeInfo.HeadWaveTime, 100, AmplitudeNodeType.Line));
                subPatch.ADSR = new AdsrSynthesize
                {
                    Attack = new Range(0, 1),
                    Decay = null,
                    Sustain = null,
                    Release = null
                };
            }
            else
            {
                var envelopeInfo = subPatchInfo.EnvelopeInfo;

                var adsrSynthesize = new AdsrSynthesize();
                // Example: head 50, decay 100, sustain 0.5, release 800 capped to 500 gives nodes
                // (0,100), (50,100), (150,50). A short timbre then ends at (650,0); otherwise
                // (170,50) and (670,0) follow.
                var decayPoint = envelopeInfo.HeadWaveTime + envelopeInfo.Decay;
                const double holdTime = 20;

                var releaseTime = envelopeInfo.Release;
                if (releaseTime > 500)
                    releaseTime = 500;

                subPatch.SynthesizeNodes.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
                subPatch.SynthesizeNodes.Add(new AmplitudeNode(envelopeInfo.HeadWaveTime, 100, AmplitudeNodeType.Line));

                // The ADSR ranges pair node positions in the order the nodes are added, so each
                // range spans the two nodes that bound its segment.
                adsrSynthesize.Attack = new Range(0, 1);
                subPatch.SynthesizeNodes.Add(new AmplitudeNode(decayPoint, envelopeInfo.Sustain * 100, AmplitudeNodeType.Line));

                adsrSynthesize.Decay = new Range(1, 2);
                if (subPatchInfo.ShortTimber)
                {
                    subPatch.SynthesizeNodes.Add(new AmplitudeNode(decayPoint + releaseTime, 0, AmplitudeNodeType.Line));

                    adsrSynthesize.Sustain = null;
                    adsrSynthesize.Release = new Range(2, 3);
                }
                else
                {
                    subPatch.SynthesizeNodes.Add(new AmplitudeNode(decayPoint + holdTime, envelopeInfo.Sustain * 100, AmplitudeNodeType.Line));
                    subPatch.SynthesizeNodes.Add(new AmplitudeNode(decayPoint + holdTime + releaseTime, 0, AmplitudeNodeType.Line));

                    adsrSynthesize.Sustain = new Range(2, 3);
                    adsrSynthesize.Release = new Range(3, 4);
                }

                subPatch.ADSR = adsrSynthesize;
            }

            // Vibrato is written disabled; the delay is capped at 4000 ms and otherwise rounded to
            // whole milliseconds with halves going away from zero.
            subPatch.Vibrato = new VibratoConfig
            {
                IsEnabled = false,
                Delay = subPatchInfo.VibratoInfo.Delay > 4000 ? 4000 : System.Math.Round(subPatchInfo.VibratoInfo.Delay, System.MidpointRounding.AwayFromZero)
            };

            // The nearest listed rate is chosen, and on a tie the earlier entry wins because
            // OrderBy is stable. A rate of 8.176 maps to 8, stored as index 8, and 1.75 maps to
            // 1.5, stored as 1.
            var closeToFrequency = VibratoFrequencyArray.OrderBy(x => System.Math.Abs(x - subPatchInfo.VibratoInfo.Frequency)).First();
            subPatch.Vibrato.Frequency =
                System.Array.FindIndex(VibratoFrequencyArray, item => System.Math.Abs(item - closeToFrequency) < TOLERANCE) +
                1;

            // Depth uses the same nearest-entry rule against VibratoPitchArray, stored as a
            // 1-based index.
            var closeToPitch =
                VibratoPitchArray.OrderBy(x => System.Math.Abs(x - subPatchInfo.VibratoInfo.Pitch * 100)).First();
            subPatch.Vibrato.Depth =
                System.Array.FindIndex(VibratoPitchArray, item => System.Math.Abs(item - closeToPitch) < TOLERANCE) + 1;

            return subPatch;
        }

        /// <summary>
        /// Rejects sample names that would resolve outside the directory, such as ones with ".."
        /// parts or a rooted path. Letter case is ignored in the comparison.
        /// </summary>
        private static string GetWaveFilePath(string directory, string fileName)
        {
            var waveFilePath = Path.Combine(directory, fileName);
            var basePath = Path.GetFullPath(directory);
            // A trailing separator is appended so a sibling such as "tmp2" cannot pass a prefix
            // check against "tmp".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            if (!Path.GetFullPath(waveFilePath).StartsWith(basePath, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new System.ArgumentException("SF2 sample name is not a valid file name.");
            }

            return waveFilePath;
        }

        /// <summary>
        /// Values outside the three listed modes produce an empty string.
        /// </summary>
        private static string ConvertSourceWaveModeToString(SourceWaveMode sourceWaveMode)
        {
            var result = string.Empty;
            switch (sourceWaveMode)
            {
                case SourceWaveMode.HeadOnly:
                    result = "HeadOnly";
                    break;
                case SourceWaveMode.HeadTail:
                    result = "Head+Tail";
                    break;
                case SourceWaveMode.TailOnly:
                    result = "TailOnly";
                    break;
            }

            return result;
        }
    }
}
