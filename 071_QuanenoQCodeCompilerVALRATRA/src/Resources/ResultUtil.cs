/*
 * Extension methods that turn converter results into the compiler's models. ToConvertedInfo maps a
 * voice result to voice info, and the two LoadFrom overloads copy an MD3 or action result into the
 * matching file object. Dispatch is by runtime type, and a private helper handles each branch.
 * Voice info stores size in bytes, so every voice helper doubles RomSizeInWord. The MD3 and VIX
 * helpers return early when the file already carries data.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    internal static class ResultUtil
    {
        public static IConvertedVoiceInfo ToConvertedInfo(this IResourceConvertResult result, IServiceProvider provider)
        {
            var collector = provider.GetService<IResourceCollectService>();
            // Checks Wav2V7xConvertResult, NywConvertResult and V7xConvertResult in turn; any
            // other result type, and null, throws ArgumentException.
            if (result is Wav2V7xConvertResult)
            {
                return toConvertedInfo(result as Wav2V7xConvertResult, collector);
            }
            else if (result is NywConvertResult)
            {
                return toConvertedInfo(result as NywConvertResult, collector);
            }
            else if (result is V7xConvertResult)
            {
                return toConvertedInfo(result as V7xConvertResult, collector);
            }
            throw new ArgumentException("not voice result");
        }

        public static void LoadFrom(this IQCodeMdbFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            var collector = provider.GetService<IResourceCollectService>();
            // Does nothing unless the file is a QCodeMd3File and the result is an
            // Md3ConvertResult.
            if (file is QCodeMd3File && result is Md3ConvertResult)
            {
                loadMd3Result(file as QCodeMd3File, result as Md3ConvertResult, collector);
            }
        }

        public static void LoadFrom(this QCodeActionFile file, IResourceConvertResult result, IServiceProvider provider)
        {
            // Results other than VIX and VDX results are ignored.
            if (result is VixConvertResult)
            {
                loadVixResult(file, result as VixConvertResult);
            }
            else if (result is VdxConvertResult)
            {
                loadVdxResult(file, result as VdxConvertResult);
            }
        }

        private static void loadVdxResult(QCodeActionFile file, VdxConvertResult result)
        {
            // The comparison ignores case, so a name that differs only in case keeps the file's
            // current spelling.
            if (string.Compare(file.InternalFile, result.TargetFileName, true) == 0)
                return;
            file.InternalFile = result.TargetFileName;
        }

        private static void loadVixResult(QCodeActionFile file, VixConvertResult result)
        {
            // The file keeps its own data only when it has both labels and internal files. A
            // result with no internal files never clears the file's map.
            if (file.Labels.Count > 0 && file.InternalFiles.Count > 0)
                return;
            if (!result.InternalFiles.Any())
                return;
            // Replaces the file's map with the result's entries, one key at a time.
            file.InternalFiles.Clear();
            foreach (var kvp in result.InternalFiles)
            {
                file.InternalFiles[kvp.Key] = result.InternalFiles.ToList().First(
                    kvp2 => kvp2.Key == kvp.Key).Value;
            }
        }

        private static IConvertedVoiceInfo toConvertedInfo(Wav2V7xConvertResult result, IResourceCollectService collector)
        {
            if (result.Success)
            {
                // Example: 1500 words becomes a RomSizeInByte of 3000.
                return new SingleTargetVoiceInfo()
                {
                    Ok = true,
                    RomSizeInByte = result.RomSizeInWord * 2,
                    SampleRate = result.SampleRate,
                    ConvertedFactor = result.ConvertedFactor,
                    ConvertedFileName = result.TargetFileName,
                };
            }
            return new SingleTargetVoiceInfo()
            {
                Ok = false,
            };
        }

        private static IConvertedVoiceInfo toConvertedInfo(NywConvertResult result, IResourceCollectService collector)
        {
            // A failed result still returns the info type that matches the split mode,
            // multi-target when split and single-target otherwise, with only Ok set.
            if (!result.Success)
            {
                return result.EnableSplit ? new MultipleTargetVoiceInfo()
                {
                    Ok = false,
                } as IConvertedVoiceInfo : new SingleTargetVoiceInfo()
                {
                    Ok = false,
                };
            }
            if (result.EnableSplit)
            {
                var info = new MultipleTargetVoiceInfo()
                {
                    Ok = true,
                    SampleRate = result.SampleRate,
                    ConvertedFactor = result.Factor,
                    Interpolation = result.Interpolation,
                    RomSizeInByte = result.RomSizeInWord * 2,
                };
                var convertedParts = result.SplitParts.Select(part =>
                {
                    var clone = part.Clone();
                    if (clone.Type == VoiceSplitPartType.Voice)
                    {
                        clone.VoicePath = clone.VoicePath;
                    }
                    return clone;
                });
                info.AddSplitParts(convertedParts);
                return info;
            }
            // On unsplit success, InternalFileName, the single .v7x file, becomes the converted
            // file.
            return new SingleTargetVoiceInfo()
            {
                Ok = true,
                ConvertedFactor = result.Factor,
                SampleRate = result.SampleRate,
                RomSizeInByte = result.RomSizeInWord * 2,
                ConvertedFileName = result.InternalFileName,
            };
        }

        /// <summary>
        /// Same mapping as the WAV case, but the factor comes from Factor; 2048 words gives 4096
        /// bytes.
        /// </summary>
        public static IConvertedVoiceInfo toConvertedInfo(V7xConvertResult result, IResourceCollectService collector)
        {
            if (result.Success)
            {
                return new SingleTargetVoiceInfo()
                {
                    Ok = true,
                    SampleRate = result.SampleRate,
                    ConvertedFactor = result.Factor,
                    RomSizeInByte = result.RomSizeInWord * 2,
                    ConvertedFileName = result.TargetFileName,
                };
            }
            return new SingleTargetVoiceInfo()
            {
                Ok = false,
            };
        }

        private static void loadMd3Result(QCodeMd3File file, Md3ConvertResult result, IResourceCollectService collector)
        {
            // Any existing drum or instrument marks the file as already loaded, and nothing is
            // copied.
            if (file.Drums.Count() > 0 || file.Instruments.Count() > 0)
                return;

            file.InternalFileName = result.TargetFileName;
            file.AddDrumNumbers(result.Drums);
            foreach (var patch in result.Instruments)
            {
                file.AddInstrumentInfo(patch);
            }
            // Each entry is cloned and stored under its label. Its internal file name comes from
            // the first result entry that carries the same label.
            foreach (var entry in result.Entries)
            {
                var entryConverted = entry.Clone();
                entryConverted.InternalFileName = result.Entries.First(ent => entry.Label == ent.Label).InternalFileName;
                file.Entries.Add(entry.Label, entryConverted);
            }
            // Also keeps the full MIDI conversion result on the file.
            file.ConvertResult = result.ConvertResult;
        }
    }
}
