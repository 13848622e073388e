/*
 * Sets the display rules for SPI chips, all of them in GlobalItem. It renames rows, forces the
 * MIDI rows to N/A when no voice encoding algorithm is enabled, shows a dash for the voice
 * optimizer when its option is false, and hides rows by option switch or tool version. The
 * internal and non-internal hooks add nothing.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Maps
{
    internal class SpiRuleMap : AbstractRuleMap
    {
        #region Overrides of AbstractRuleMap

        protected override void GlobalItem(ConfigData config)
        {
            Set(DP.PlaySpeed, Rule.ChangeOptionName("MIDI Sample Rate", null));

            // One condition object serves all four MIDI rows; despite the variable name, it is
            // true when no algorithm is enabled, which is when those rows are forced to N/A.
            var isMidi  = new SpiWithoutMidi();
            Set(DP.SPI_MidiChannelCount, Rule.ForceNa(isMidi));
            Set(DP.SPI_MidiOutputSampleRate, Rule.ForceNa(isMidi));
            Set(DP.SPI_MidiSystemClock, Rule.ForceNa(isMidi));
            Set(DP.SPI_TimbreAlgorithm, Rule.ForceNa(isMidi));

            Set(DP.VoiceOptimizer, Rule.ForceText("-", When.OptionEqual(OptionItem.SPI_V_PLAY_OPTIMIZER, false)));

            Set(DP.PI_RomUsage, Rule.ChangeOptionName("Memory Usage", null));

            var romSize = Rule.ChangeOptionName("Size", null);
            Set(DP.VoiceRomSize, romSize);
            Set(DP.VoiceRomSizeInternal, romSize);
            Set(DP.MLD_RomSize, romSize);
            Set(DP.MLD_RomSizeInternal, romSize);
            Set(DP.SPI_RES_RomSize, romSize);

            Set(DP.SPI_FlashPairing, Rule.Hide(When.OptionEqual(OptionItem.SPI_FlashPairing, SwitchType.Enable)));
            Set(DP.SPI_N25QSeriesOnly, Rule.Hide(When.OptionEqual(OptionItem.SPI_N25qSeriesOnly, SwitchType.Enable)));
            Set(DP.SPI_AntiCopy, Rule.Hide(When.OptionEqual(OptionItem.SPI_AntiCopy, SwitchType.Enable)));
            // Negated check: the two VIO rows are hidden once the tool version is not below (1,
            // 71).
            Set(DP.SPI_VioFrameRate, Rule.Hide(When.Not.ToolVersionLessThan(1, 71)));
            Set(DP.SPI_VioTimeBase, Rule.Hide(When.Not.ToolVersionLessThan(1, 71)));
        }

        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
        }

        #endregion

        #region IsSpiWithoutMidi

        private class SpiWithoutMidi : AbstractRuleCondition
        {
            public override bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                // A missing option, or a result of another type, counts as no algorithm enabled,
                // so the MIDI rows go N/A; the `is not` pattern also matches null.
                if(target.GetOption(OptionItem.VoiceRecCodeModeSelect) is not ITypeResult<Dictionary<VoiceEncodingAlgorithm, bool>> v) return true;

                var list = new List<VoiceEncodingAlgorithm>();
                foreach(var pair in v.Value)
                {
                    if(pair.Value)
                    {
                        list.Add(pair.Key);
                    }
                }

                // Example: {X: false, Y: true} collects one key, so the condition is false and the
                // MIDI rows keep their values; an all-false map gives true.
                if(list.Count == 0) return true;

                return false;
            }
        }

        #endregion
    }
}
