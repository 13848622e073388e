/*
 * Turns compiler voice-file entries into convertible resources and into the conversion configs
 * that the converter chain consumes. Vnx entries become SingleV4xResource objects located through
 * IFindUserFileService, and all other entries go to the base factory. CreateConfig first maps
 * NoiseFilterEq to an optimizer choice, then picks a config class by file type. Wav, Telrevan and
 * Nyw entries get v4x encoding configs filled from the entry, Telrevan ones also get an
 * eight-channel list built from the QIO service's pins, and instrument files are rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    using Resource = Quaneno.Resources.Resource;
    internal class NY4ResourceFactory : AbstractResourceFactory
    {
        public NY4ResourceFactory(BuildEnvironmentOld context) : base(context) { }
        public override Resource CreateResource(IQCodeVoiceFile file)
        {
            var fileProvider = Context.ServiceProvider.GetService<IFindUserFileService>();
            if(file is QCodeVnxFile)
            {
                // The entry's file name text is resolved to a user file path and wrapped as an
                // already-encoded v4x resource.
                return new SingleV4xResource(fileProvider.FindUserFile(file.FileName.Text));
            }
            else
                return base.CreateResource(file);
        }

        public override ResourceConvertConfig CreateConfig(IQCodeVoiceFile file)
        {
            // Best is the default when NoiseFilterEq is null or holds any value other than -1, 0
            // or 1.
            NoiseFilterEqOptimizerType opti= NoiseFilterEqOptimizerType.Best;
            if(file.NoiseFilterEq != null)
            {
                switch (file.NoiseFilterEq.Value)
                {
                    case -1:
                        opti = NoiseFilterEqOptimizerType.AllHigh;
                        break;
                    case 0:
                        opti = NoiseFilterEqOptimizerType.Best;
                        break;
                    case 1:
                        opti = NoiseFilterEqOptimizerType.AllLow;
                        break;
                    default:
                        break;
                }
            }
            switch (file.FileType)
            {
                case QCodeVoiceFileType.Wav:
                    {
                        Wav2V4xConvertConfig config = new Wav2V4xConvertConfig();
                        // Factor and NoiseFilter are copied only when the entry sets them, leaving
                        // the config's own values otherwise; FrameSize, optimizer and mark support
                        // are always copied.
                        if(file.Factor!=null) config.Factor = file.FactorValue;
                        if(file.Interpolation != null)config.NoiseFilter = file.Interpolation.Value;
                        config.FrameSize = file.FrameSizeValue;
                        config.Optimizer = opti;
                        config.EnableMarks = file.SupportWavemark;
                        return config;
                    }
                case QCodeVoiceFileType.Telrevan:
                    {
                        return createConfig(file as QCodeTelrevanFile,opti);
                    }
                case QCodeVoiceFileType.Nyw:
                    {
                        Nyw2V4xConvertConfig config = new Nyw2V4xConvertConfig();
                        if(file.Factor != null) config.Factor = file.FactorValue;
                        if(file.Interpolation != null) config.NoiseFilter = file.Interpolation.Value;
                        config.FrameSize = file.FrameSizeValue;
                        if(file.Split != null) config.EnableSplit = file.EnableSplit;
                        config.Optimizer = opti;
                        config.EnableMarks = file.SupportWavemark;

                        return config;
                    }
                case QCodeVoiceFileType.Vnx:
                        // No encoding parameters are set here, because V4xConverter reads the
                        // sample rate, factor, frame size and noise filter back from the file
                        // itself.
                        return new V4xConvertConfig();

                default:
                    throw new ArgumentException("not supported voice file type");
            }
        }

        public override ResourceConvertConfig CreateConfig(IQCodeInstrumentFile file)
        {
            throw new ArgumentException("ny4 does not support instrument file");
        }

        /// <summary>
        /// Builds an telrevan config whose channel list maps four feet on Port0 and then four on Port1
        /// to QIO indices.
        /// </summary>
        private ResourceConvertConfig createConfig(QCodeTelrevanFile file, NoiseFilterEqOptimizerType optimizer)
        {
            var service = Context.ServiceProvider.GetService<IQioService>();
            var macro = Context.CurrentProgram;
            SortedDictionary<MicronPort, int[]> portToQioIndexs = new SortedDictionary<MicronPort, int[]>();
            portToQioIndexs[MicronPort.Port0] = new int[] { -1, -1, -1, -1 };
            portToQioIndexs[MicronPort.Port1] = new int[] { -1, -1, -1, -1 };
            List<int> beUsedPin = new List<int>();
            int noUsedPin = -1;
            foreach(var pin in service.Pins)
            {
                int index = service.GetQioIndexOn(pin);
                // QIO indices of 32 or more fall outside the 0 to 31 range searched below, so they
                // are stored as -1, meaning no channel.
                if(index >= 32) index = -1;
                // A pin on any port other than Port0 or Port1 throws KeyNotFoundException, and a
                // Feet value outside 0 to 3 throws IndexOutOfRangeException.
                portToQioIndexs[pin.Port][pin.Feet] = index;
                beUsedPin.Add(portToQioIndexs[pin.Port][pin.Feet]);
            }
            //port0,port1 to channel
            var channelArray = new List<int>();
            // SortedDictionary yields the ports in MicronPort key order, so the list holds the
            // four feet of one port followed by the four of the next.
            foreach(var k in portToQioIndexs.Keys)
            {
                channelArray.AddRange(portToQioIndexs[k]);
            }
            // This takes the lowest index from 0 to 31 that no pin holds; First throws if all 32
            // are taken.
            noUsedPin = Enumerable.Range(0,32).Except(beUsedPin).First();
            for(int i = 0; i < channelArray.Count; i++)
            {
                // Empty slots take the spare index. For example, if only Port0 feet 0 and 1 are
                // used, at QIO 5 and 0, with Port0 first, the spare is 1 and the channels are 5,
                // 0, 1, 1, 1, 1, 1, 1.
                if(channelArray[i] == -1) channelArray[i] = noUsedPin;
            }
            Telrevan2V4xConvertConfig cfg = new Telrevan2V4xConvertConfig();
            if(file.Factor != null) cfg.Factor = file.FactorValue;
            if(file.Interpolation != null) cfg.NoiseFilter = file.Interpolation.Value;
            cfg.FrameSize = file.FrameSizeValue;
            cfg.Optimizer = optimizer;
            cfg.SetChannelUsed(channelArray,noUsedPin);
            return cfg;
        }
    }
}
