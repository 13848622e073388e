/*
 * Works out conversion settings from voice and MIDI-database file descriptions, and converts a
 * single MIDI-based resource into assembler output plus instrument, drum, gain and entry metadata.
 * The GetConfig extension methods choose a config class by the file's runtime type, and each
 * config class overrides Equals and GetHashCode so that configs with the same settings compare and
 * hash alike. Md3Converter.Convert asks for a slot directory and writes MIDI config data into it.
 * It then runs the MIDI converter through a wrapper that records every file name the converter
 * opens, rewrites the include lines of the main asm file, and fills the result from the
 * converter's report. Progress runs from 1 to 90 during conversion and then steps to 93, 95, 97
 * and 100.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Quaneno;
using Quaneno.Core;

using Quaneno.Resources;

using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.VALRATRA.Resources
{
    static class ConfigUtil
    {
        /// <summary>
        /// Optimizer starts at Type3; a NoiseFilterEq of -1 gives Auto, 1 gives Type2, and any
        /// other value, 0 included, keeps Type3. Wav and Telrevan files get identical settings,
        /// with an 11K factor and the noise filter on when unset. Vnx files get a field-less
        /// config, and any other file type throws ArgumentException.
        /// </summary>
        public static ResourceConvertConfig GetConfig(this IQCodeVoiceFile file)
        {
            NoiseFilterEqOptimizerType noiseFilterEqOptimizer = NoiseFilterEqOptimizerType.Type3;

            if (file.NoiseFilterEq != null)
            {
                switch (file.NoiseFilterEq.Value)
                {
                    case -1:
                        noiseFilterEqOptimizer = NoiseFilterEqOptimizerType.Auto; break;
                    case 1:
                        noiseFilterEqOptimizer = NoiseFilterEqOptimizerType.Type2; break;
                }
            }

            if (file is Quaneno.QCode.Compiler.Model.QCodeWavFile)
            {
                return new Wav2V7xConvertConfig
                {
                    Factor = file.Factor == null ? VoiceEncodingFactor.Factor11K : file.Factor.Value,
                    NoiseFilter = file.Interpolation == null ? true : file.Interpolation.Value,
                    Optimizer = noiseFilterEqOptimizer
                };
            }
            else if (file is Quaneno.QCode.Compiler.Model.QCodeTelrevanFile)
            {
                return new Wav2V7xConvertConfig()
                {
                    Factor = file.Factor == null ? VoiceEncodingFactor.Factor11K : file.Factor.Value,
                    NoiseFilter = file.Interpolation == null ? true : file.Interpolation.Value, // default true
                    Optimizer = noiseFilterEqOptimizer
                };

            }
            else if (file is Quaneno.QCode.Compiler.Model.QCodeVnxFile)
            {
                return new V7xConvertConfig();
            }
            else if (file is Quaneno.QCode.Compiler.Model.QCodeNywFile)
            {
                // When Factor or Split is set, the values are read from FactorValue and
                // EnableSplit rather than from the nullable properties themselves.
                return new NywConvertConfig
                {
                    Factor = file.Factor == null ? VoiceEncodingFactor.Factor11K : file.FactorValue,
                    NoiseFilter = file.Interpolation == null ? true : file.Interpolation.Value,
                    EnableSplit = file.Split == null ? false : file.EnableSplit,
                    Optimizer = noiseFilterEqOptimizer
                };
            }

            throw new ArgumentException("not supported voice file");
        }

        /// <summary>
        /// MIDI-database files get default settings, so FormatVersion stays 20.
        /// </summary>
        public static Md3ConvertConfig GetConfig(this Quaneno.QCode.Compiler.Model.IQCodeMdbFile file)
        {
            return new Md3ConvertConfig { };
        }
    }

    class Md3ConvertConfig : ResourceConvertConfig
    {
        /// <summary>
        /// Convert passes MidiFormatVersion.V2 only when this is exactly 20; every other value
        /// selects V1.
        /// </summary>
        public int FormatVersion = 20; // default

        /// <summary>
        /// Equality rests on FormatVersion alone; null or any other config type is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var config = obj as Md3ConvertConfig;

            if (config == null)
            {
                return false;
            }

            return config.FormatVersion == this.FormatVersion;
        }

        public override int GetHashCode()
        {
            // The class name is mixed into the hash alongside the field values.
            return HashCodeHelper.GetHashCode(FormatVersion, "Md3ConvertConfig");
        }
    }

    internal class NywConvertConfig : Wav2V7xConvertConfig
    {
        public bool EnableSplit = false;

        /// <summary>
        /// EnableSplit is compared here, and the base class then compares Factor, NoiseFilter and
        /// Optimizer.
        /// </summary>
        public override bool Equals(object obj)
        {
            var config = obj as NywConvertConfig;

            if (config == null)
            {
                return false;
            }

            if (EnableSplit != config.EnableSplit)
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), EnableSplit, "NywConvertConfig".GetHashCode());
        }
    }

    class V7xConvertConfig : ResourceConvertConfig
    {
        public override bool Equals(object obj)
        {
            // With no fields, every V7xConvertConfig equals every other, and all of them share one
            // constant hash.
            return obj is V7xConvertConfig;
        }

        public override int GetHashCode()
        {
            return "V7xConvertConfig".GetHashCode();
        }
    }

    class Wav2V7xConvertConfig : ResourceConvertConfig
    {
        /// <summary>
        /// GetConfig always sets all three fields, so these defaults apply only to configs built
        /// elsewhere.
        /// </summary>
        public VoiceEncodingFactor Factor = VoiceEncodingFactor.Factor22K;
        public bool NoiseFilter = true;
        public NoiseFilterEqOptimizerType Optimizer = NoiseFilterEqOptimizerType.Type3;

        public override bool Equals(object obj)
        {
            var config = obj as Wav2V7xConvertConfig;

            if (config == null)
            {
                return false;
            }

            if (config.Factor != Factor)
            {
                return false;
            }

            if (config.NoiseFilter != NoiseFilter)
            {
                return false;
            }

            if (config.Optimizer != Optimizer)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Factor, NoiseFilter, Optimizer, "Wav2V7xConvertConfig".GetHashCode());
        }
    }


    class Md3Converter : Quaneno.QCode.Compiler.Resources.AbstractResourceConverter
    {
        /// <summary>
        /// Forwards each Open call unchanged and records the requested name, relative as passed, in
        /// call order, including repeats. Convert uses this list to find the asm target and each
        /// entry's internal file.
        /// </summary>
        class OutputProvider : Quaneno.Core.IOutputStreamProvider
        {
            private readonly Quaneno.Core.IOutputStreamProvider _target;
            public readonly List<string> RequestFiles = new List<string>();

            public OutputProvider(Quaneno.Core.IOutputStreamProvider target)
            {
                _target = target;
            }
            public Stream Open(string fileName)
            {
                RequestFiles.Add(fileName);
                return _target.Open(fileName);
            }
        }


        /// <summary>
        /// Throws ArgumentException unless it gets a SingleMd3Resource with an Md3ConvertConfig,
        /// and every output goes into a freshly requested resource slot. Failures inside the try
        /// come back as an unsuccessful result rather than as an exception.
        /// </summary>
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if (!(s is SingleMd3Resource))
            {
                throw new ArgumentException("not md3 resource");
            }
            if (!(c is Md3ConvertConfig))
            {
                throw new ArgumentException("not md3 config");
            }

            var res = s as SingleMd3Resource;
            var config = c as Md3ConvertConfig;
            var slot = ((IResourceSlotProvider)context.Provider.GetService(typeof(IResourceSlotProvider))).Request();

            string midiFile = res.SourceFileName;
            IMidiConvertFullResult convertResult;
            List<string> outputFiles = new List<string>();

            try
            {
                // A null handler lets the progress lambda run even when the context has no
                // progress sink; otherwise converter percentages map into the 1–90 range.
                var convProg = (IProgressHandler)new NullProgressHandler();
                if (context.Progress != null)
                {
                    convProg = new RangeProgressHandler(context.Progress, 1, 90);
                }
                // The config data is written into the slot through its own provider, and that
                // file's path is then handed to the converter options.
                var configProvider = new Quaneno.MIDIConverter.FileOutputStreamProvider(slot.Path);
                MidiConfigService.GenerateMidiConfigData(configProvider, 
                    MaskRomManager.GetBody(MaskRomId.SC88PRO_V1_30), 
                    0, 
                    false , 
                    true, 
                    false, 
                    SpiAccessMode.Ignore,
                    config.FormatVersion == 20 ? MidiFormatVersion.V2 : MidiFormatVersion.V1);
                // A separate wrapped provider is used so that only files the converter opens are
                // recorded, and the config file written above is not.
                var outputProvider = new OutputProvider(new Quaneno.MIDIConverter.FileOutputStreamProvider(slot.Path));
                var option = new QCodeMidiConfig(configProvider.FilePath, midiFile, outputProvider, false, true, false);
                option.ProgressChange += (sender, p) =>
                {
                    convProg.ProgressChange(p.ProgressPercentage);
                };

                convertResult = MIDIConverterManager.Convert(option);

                foreach (var f in outputProvider.RequestFiles)
                {
                    // Recorded names are made absolute under the slot path for the later lookups.
                    outputFiles.Add(Path.Combine(slot.Path, f));
                }

                // report error messages
                if (!convertResult.IsConvertOK)
                {
                    // Only non-warning messages are copied into the failed result, and progress is
                    // set to 100 before returning.
                    var fail = new Md3ConvertResult(slot) { Success = false };
                    foreach (var i in convertResult.Message.Where(o => !o.IsWarning))
                    {
                        fail.AddMessage(i.Description);
                    }
                    context.Progress?.ProgressChange(100);
                    return fail;
                }

            }
            catch (Exception e)
            {
                // Any exception, including one from config generation, becomes a failed result
                // that carries the exception message.
                context.Progress?.ProgressChange(100);
                return new Md3ConvertResult(slot) { Success = false }.AddMessage(e.Message);
            }
            // convert successfully
            var result = new Md3ConvertResult(slot) { Success = true, ConvertResult = convertResult };

            // target file
            if (convertResult.Exported.AsmFileNames.Count > 0)
            {
                // The target is an output whose path ends with the first asm file name; when
                // several match, the last one wins.
                foreach (var f in outputFiles)
                {
                    if (f.EndsWith(convertResult.Exported.AsmFileNames[0]))
                    {
                        result.TargetFileName = f;
                    }
                }

                // Matches lines such as `  #include "a.inc" ; note` without regard to case,
                // capturing the command and the quoted file name.
                var re = new Regex("^[ \\t]*(?<CMD>(#include)|(#includata))[ \\t]*\\\"(?<FILE>[^\\\"]*)\\\"[ \\t]*(;.*)?$", RegexOptions.IgnoreCase);
                var lines = new List<string>();
                var build_slot_path = ServiceProviderExtension.GetService<ICompileConfig>(context.Provider).BuildingDirectory;

                foreach (var line in File.ReadLines(result.TargetFileName))
                {
                    var m = re.Match(line);
                    if (m.Success)
                    {
                        // A relative include resolves against the slot, and Path.Combine returns
                        // an already rooted name as it is. Paths under the build directory then
                        // lose that prefix and one separator, e.g. build C:\b with slot C:\b\s1
                        // and "x.inc" gives s1\x.inc.
                        var file = Path.Combine(slot.Path, m.Groups["FILE"].Value);

                        if (Path.IsPathRooted(file) && file.StartsWith(build_slot_path, StringComparison.OrdinalIgnoreCase))
                        {
                            file = file.Substring(build_slot_path.Length + 1);
                        }
                        var cmd = m.Groups["CMD"].Value;

                        // The rewritten line keeps the command's original case, collapses
                        // whitespace to one space and drops any trailing comment.
                        lines.Add(cmd + " \"" + file + "\"");
                    }
                    else
                    {
                        lines.Add(line);
                    }
                }

                // The whole file is written back in the platform default encoding.
                File.WriteAllLines(result.TargetFileName, lines, Encoding.Default);
            }


            // convert complete
            context.Progress?.ProgressChange(93);

            // build instrument definitions
            foreach (var i in convertResult.ConvertedMidiInfo.InstrumentDict)
            {
                // Order is the count of instruments added so far, giving 0, 1, 2 in dictionary
                // enumeration order, and GmIndex is the dictionary key.
                var inst = new PatchInfo()
                {
                    Order = result.Instruments.Count(),
                    GmIndex = i.Key
                };

                inst.SetMaxPitch(i.Value.MaxPitchString);
                inst.SetMinPitch(i.Value.MinPitchString);

                result.AddInstrument(inst);
            }

            // phase out
            context.Progress?.ProgressChange(95);

            // build drum definitions
            result.AddDrums(convertResult.ConvertedMidiInfo.DrumNumberList);

            // phase out
            context.Progress?.ProgressChange(97);

            // set push pull mode
            var pushPullMode = ((Quaneno.MIDIConverter.Core.NY7QmdConfig)convertResult.Option).PushPullGainIndex;
            // This cast sits outside the try, so an Option of another type throws instead of
            // giving a failed result. Indexes 0–3 map to a gain, and any other value leaves
            // TargetGain as it was.
            switch (pushPullMode)
            {
                case 0:
                    result.TargetGain = PushPullGain.DB6_HPF;
                    break;
                case 1:
                    result.TargetGain = PushPullGain.DB3_HPF;
                    break;
                case 2:
                    result.TargetGain = PushPullGain.DB6;
                    break;
                case 3:
                    result.TargetGain = PushPullGain.DB3;
                    break;
            }

            // Entries get ids m0, m1 and so on in MxFileFacts order. A name without a .mid suffix
            // gets .mid for display and .m7x for the internal lookup, and a leading underscore is
            // removed only from the display name, so "_song" gives "song.mid" and "_song.m7x",
            // while "a.mid" keeps "a.mid" for both.
            int count = 0;
            foreach (var f in convertResult.MxFileFacts)
            {
                string id = "m" + count.ToString();
                string midiName = f.Name;
                string internalName = f.Name;

                if (!f.Name.EndsWith(".mid", StringComparison.OrdinalIgnoreCase))
                {
                    midiName += ".mid";
                    internalName += ".m7x";
                }
                if (midiName.StartsWith("_"))
                {
                    midiName = midiName.Substring(1);
                }

                var entry = new Quaneno.QCode.Compiler.Model.QCodeMd3FileEntry(id, midiName);

                foreach (var mx in outputFiles)
                {
                    // File names are compared without regard to case, and the last matching output
                    // wins; with no match, InternalFileName stays unset.
                    if (string.Compare(Path.GetFileName(mx), internalName, true) == 0)
                    {
                        entry.InternalFileName = mx;
                    }

                }

                result.AddEntry(entry);
                count += 1;
            }

            context.Progress?.ProgressChange(100);

            return result;
        }

        /// <summary>
        /// Applies the same type checks that Convert enforces.
        /// </summary>
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return src is SingleMd3Resource && config is Md3ConvertConfig;
        }
    }
}
