/*
 * Supplies the names, channel numbers and pin-to-sentence indexes that the QIO transform needs
 * when converting to NX1, reading everything from services in the provider. The constructor
 * records the highest action channel already in use, so AllocateActionChannel can hand out
 * channels above it. The other methods look up voice files, their conversion results, QIO pins and
 * output states again on each call. The two variable names are fixed in the constructor and are
 * only read afterwards.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToNX1_QioSetting : IQioTransformSetting, IActionChannelService
    {
        private IServiceProvider provider;
        /// <summary>
        /// Highest action channel reported by IVioPinService at construction. It stays 0 when no
        /// channels are in use.
        /// </summary>
        private int maxUsedActionCh;

        public NY5ToNX1_QioSetting(IServiceProvider provider)
        {
            this.provider = provider;
            VarNameOutputStateIndex = "R_CurrentOutputState";
            VarNameQioChannel = "R_QioChannel";
            var pservice = provider.GetService<IVioPinService>();
            // Max throws on an empty sequence, hence the Any guard.
            if (pservice.actionChannels.Any())
            {
                maxUsedActionCh = pservice.actionChannels.Max();
            }

        }

        #region IQioTransformSetting Members

        public string VarNameOutputStateIndex
        {
            get;
            private set;
        }

        public string VarNameQioChannel
        {
            get;
            private set;
        }

        public string GetVoicePlayMacroName(int voiceIndex, int channel, bool sMode)
        {
            // For example, voiceIndex 3, channel 1 and sMode true give "M_PlayVS_Ch1_V3"; with
            // sMode false the result is "M_PlayV_Ch1_V3".
            return string.Format("M_PlayV{0}_Ch{1}_V{2}", sMode ? "S" : "", channel, voiceIndex);
        }

        public string GetVoiceStopMacroName(int channel)
        {
            return string.Format("M_StopV_Ch{0}",channel);
        }

        public string GetVoicePauseMacroName(int channel)
        {
            return string.Format("M_PauseV_Ch{0}",channel);
        }

        public string GetVoiceResumeMacroName(int channel)
        {
            return string.Format("M_ResumeV_Ch{0}", channel);
        }

        public int AllocateActionChannel(int index)
        {
            // Channels are numbered upward from the highest used one. With maxUsedActionCh 5,
            // index 0 gives 6, while index 15 gives 21, which is past 20 and returns -1 after a
            // trace error.
            int v = maxUsedActionCh + index + 1;
            if (v > 20)
            {
                Trace.TraceError("action channel allocate for QIO is out of range");
                return -1;
            }

            return v;
        }

        public int GetSentenceIndexOfAction(int voiceIndex, PinName qioPin)
        {
            var vservice = provider.GetService<IVoiceFileService>();
            var cservice = provider.GetService<IConvertResultService>();
            // voiceIndex is a position in AllVoiceFile, and ElementAt throws if that position is
            // out of range.
            var voice = vservice.AllVoiceFile.ElementAt(voiceIndex);
            var result = cservice.GetResult(voice);
            if (!result.HasQIO)
            {
                return -1;
            }
            var config = provider.GetService<IProgramConfig>();
           
           

            var outputpins = new List<Quaneno.Core.MicronPort>();
            var qservice = provider.GetService<IQioService>();
            // Takes the distinct ports of the QIO pins in sorted order; each port gets a block of
            // four sentence slots.
            outputpins.AddRange(qservice.Pins.Select(pin => pin.Port).OrderBy(port => port).Distinct());
            // For example, with ports sorted as [A, B], a pin on B with Feet 2 gives an offset of
            // 1*4+2 = 6.
            int pinOffset = outputpins.IndexOf(qioPin.Port) * 4 + qioPin.Feet;

            // QIO sentences start right after the voice's own SpiIndex entry, so an offset of 6
            // with SpiIndex 10 returns 17.
            return result.SpiIndex + 1 + pinOffset;
        }


        public List<IOutputStateQioInfo> GetOutputStateList()
        {
            var list = new List<IOutputStateQioInfo>();

            var stateService = provider.GetService<IOutputStateService>();
            var allPins = provider.GetService<INY45IoInfo>().OutputPins.ToArray();
           
            // Adds one info entry per output state, in service order, which is the same order
            // TryGetOutputStateIndex counts in.
            foreach (var state in stateService.Items)
            {
                int index=0;
                var pins=new List<PinName>();
                foreach (var item in state.Paths)
                {
                    // Value entries are matched to OutputPins by position. A Path entry beyond the
                    // pin array is skipped, and non-Path entries still advance the position.
                    if (item.Type == QCodeOutputStateValueType.Path && index < allPins.Length)
                    {
                        pins.Add(allPins[index].Name);
                    }
                    ++index;
                }

                list.Add(new SimpleOutputStateQioInfo(pins));
            }

            return list;
        }

        public bool TryGetOutputStateIndex(string stateName, out int index)
        {
            var stateService = provider.GetService<IOutputStateService>();
            // index counts the states before the match, so the first state gives 0. When nothing
            // matches, the method returns false and index equals the number of states.
            index = 0;
            foreach (var state in stateService.Items)
            {
                if (state.Name.Equals(stateName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                ++index;
            }
            return false;
        }

        public bool IsVoiceIndexHasQio(int voiceIndex)
        {
            var vservice = provider.GetService<IVoiceFileService>();
            var cservice = provider.GetService<IConvertResultService>();
            var voice=vservice.AllVoiceFile.ElementAt(voiceIndex);
            var result = cservice.GetResult(voice);
            return result.HasQIO;
        }

        #endregion

        #region IActionService Members


        public bool IsBusyLowPin(PinName pin)
        {
            foreach (var promap in provider.GetService<INY45IoInfo>().Pins)
            {
                // Compares references rather than values, so pin must be the same PinName object
                // that is held in Pins.
                if ((object)promap.Name == (object)pin)
                {
                    return promap.OutputBusyLow;
                }
            }
            throw new ArgumentException("not found specify pin in source ic", "pin");
        }

        #endregion
    }
}
