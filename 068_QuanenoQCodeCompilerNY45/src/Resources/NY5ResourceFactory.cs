/*
 * Turns instrument and voice file descriptions into source resources and into conversion settings
 * objects, choosing by file type and throwing ArgumentException for any other type. CreateResource
 * first resolves the instrument's file name through the find-user-file service, then wraps it in a
 * WAV or V5x instrument source. The CreateConfig overloads copy factor, wave-mark and split
 * options from the file into a format-specific config. For Telrevan voice files, createConfig also
 * builds a channel table from the pins reported by the Qio service and from the current program.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Resources;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal class NY5ResourceFactory : AbstractResourceFactory
    {
        public NY5ResourceFactory(BuildEnvironmentOld context) : base(context)
        {
        }

        public override Resource CreateResource(IQCodeInstrumentFile file)
        {
            // The lookup runs before the type switch, so it also runs for a file type that then
            // throws.
            string filename = Context.ServiceProvider.GetService<Service.IFindUserFileService>().FindUserFile(file.FileName);
            switch (file.FileType)
            {
                case QCodeVoiceFileType.Wav:
                    return new SingleWavInstrumentSource(filename);
                case QCodeVoiceFileType.V5x:
                    return new SingleV5xInstrumentSource(filename);
                default:
                    throw new ArgumentException("not supported instrument file");
            }
        }

        public override ResourceConvertConfig CreateConfig(IQCodeVoiceFile file)
        {
            switch (file.FileType)
            {
                case QCodeVoiceFileType.Wav:
                    Wav2V5xConvertConfig config = new Wav2V5xConvertConfig();
                    // Factor is tested for null but FactorValue is what gets copied; when no
                    // factor is given, the config keeps whatever factor it was constructed with.
                    if (file.Factor != null)
                    {
                        config.Factor = file.FactorValue;
                    }
                    // Wave-mark support is copied unconditionally, unlike the factor.
                    config.EnableMarks = file.SupportWavemark;
                    return config;
                case QCodeVoiceFileType.Telrevan:
                    return createConfig(file as QCodeTelrevanFile);
                case QCodeVoiceFileType.Nyw:
                    Nyw2V5xConvertConfig config1 = new Nyw2V5xConvertConfig();
                    if (file.Factor != null)
                    {
                        config1.Factor = file.FactorValue;
                    }
                    // Split is likewise copied only when the file specifies it, while EnableMarks
                    // is always copied.
                    if (file.Split != null)
                    {
                        config1.EnableSplit = file.EnableSplit;
                    }
                    config1.EnableMarks = file.SupportWavemark;
                    return config1;
                case QCodeVoiceFileType.V5x:
                    // V5x input needs no options, so a default config is returned.
                    return new V5xConvertConfig();
                default:
                    throw new ArgumentException("not supported voice file type");
            }
        }
        public override ResourceConvertConfig CreateConfig(IQCodeInstrumentFile file)
        {
            switch (file.FileType)
            {
                case QCodeVoiceFileType.Wav:
                    // A factor whose integer value is -1 becomes Factor10K; any other factor
                    // passes through unchanged.
                    return new Wav2V5xConvertConfig()
                    {
                        Factor = (int)file.Factor == -1 ? Quaneno.Core.VoiceEncodingFactor.Factor10K : file.Factor  
                    };
                case QCodeVoiceFileType.V5x:
                    return new V5xConvertConfig();
                default:
                    throw new ArgumentException("not supported instrument file type");
            }
        }
        /// <summary>
        /// Builds the channel list for an Telrevan conversion: one slot per pin foot, grouped by port in
        /// sorted port order.
        /// </summary>
        private ResourceConvertConfig createConfig(QCodeTelrevanFile file)
        {
            var service = Context.ServiceProvider.GetService<IQioService>();
            QCodeProgramOld program = Context.CurrentProgram as QCodeProgramOld;
            // Sorted by port so the final channel list comes out in port order, whatever order the
            // pins are enumerated in; each port gets four foot slots preset to -1.
            System.Collections.Generic.SortedDictionary<Quaneno.Core.MicronPort, int[]> pinMapping = new System.Collections.Generic.SortedDictionary<Quaneno.Core.MicronPort, int[]>();

            System.Collections.Generic.List<int> usedChannles = new System.Collections.Generic.List<int>();
            int defaultQioIndex = -1;
            foreach (var p in service.Pins)
            {
                if (!pinMapping.ContainsKey(p.Port))
                {
                    pinMapping[p.Port] = new int[] { -1, -1, -1, -1 };
                }
                // p.Feet indexes the four-slot array, so it must be 0 to 3.
                int qioIndex = service.GetQioIndexOn(p);
                // Qio indexes of 32 or more count as unassigned, so only 0 to 31 are real
                // channels.
                if (qioIndex >= 32)
                {
                    qioIndex = -1;
                }
                pinMapping[p.Port][p.Feet] = qioIndex;
                // Unassigned pins add -1 here, which never matches the 0 to 31 range used below.
                usedChannles.Add(pinMapping[p.Port][p.Feet]);
            }

            var orderedUsedChannels = new System.Collections.Generic.List<int>();
            foreach (var port in pinMapping.Keys)
            {
                orderedUsedChannels.AddRange(pinMapping[port]);
            }

            // The default is the lowest index in 0 to 31 that no pin uses; for example, with pins
            // on 0, 1 and 3 the default is 2. First throws InvalidOperationException if all 32
            // indexes are taken.
            defaultQioIndex = System.Linq.Enumerable.Range(0, 32).Except(usedChannles).First();
            // Every unassigned slot, including feet with no pin at all, takes the default; a port
            // with only foot 0 on channel 5 and default 2 becomes 5, 2, 2, 2.
            for (int i = 0; i < orderedUsedChannels.Count; ++i)
            {
                if (orderedUsedChannels[i] == -1)
                {
                    orderedUsedChannels[i] = defaultQioIndex;
                }
            }
            Telrevan2V5xConvertConfig config =new Telrevan2V5xConvertConfig();
            if (file.Factor != null)
            {
                config.Factor = file.FactorValue;
            }
            // With QioCustom set, the pin-derived list is replaced by 0 up to maxQioChannel minus
            // one, but the default index is still the one computed from the pins.
            if (program.QioCustom != null) {
                orderedUsedChannels.Clear();
                for (int i = 0; i < program.maxQioChannel; ++i)
                {
                    orderedUsedChannels.Add(i);
                }
            }

            config.SetChannelUsed(orderedUsedChannels, defaultQioIndex);
            return config;
        }
    }
}
