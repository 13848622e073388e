/*
 * Reads a bin file with an application-specific layout, fixed at an 8192 Hz oscillation frequency.
 * SpecialOptionSetting first copies ROM usage and voltage from the file info into the options. For
 * non-mask chips it then adds three options decoded from EvData through register tables. Next it
 * adds the maximum counts, then prunes the file's pins against the pin list of the matching mask
 * ROM, which the Pins property selects.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// アプリ固有の構造を持つbinファイルのリーダー
    /// </summary>
    abstract class absNY1BinFileReader : AsicsBinFileReader
    {
        /// <summary>
        /// Supplied by derived classes; only used for mask chips, since non-mask chips get a fixed
        /// 1984.
        /// </summary>
        protected abstract int MaxSignalSectionCount { get; }

        /// <summary>
        /// Supplied by derived classes and added as an option for every chip.
        /// </summary>
        protected abstract int MaxSentenceCount { get; }

        protected absNY1BinFileReader(string fileName) : base(fileName) { }

        protected absNY1BinFileReader(System.IO.Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        /// <summary>発振周波数[Hz]</summary>
        protected override double Frequency => 8192d;

        #region BaseViewBinFileからのオーバーライド

        /// <summary>派生クラス固有のオプションをBinFileに格納する</summary>
        protected override void SpecialOptionSetting()
        {
            //バイナリでは保存していない項目
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, NorriTecBinFile.NorriTecBinFileInfo.UsedRom, NorriTecBinFile.NorriTecBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, NorriTecBinFile.NorriTecBinFileInfo.RecommendedUsedRom, NorriTecBinFile.NorriTecBinFileInfo.RecommendedUsedRom, "{0:X}");
            // The voltage is turned into a display code: V45 gives 0x45, V15 gives 0x15, and any
            // other value gives 0x30.
            BaseViewBinFile.Option.Add(OptionItem.Voltage, NorriTecBinFile.NorriTecBinFileInfo.Voltage, (long) (NorriTecBinFile.NorriTecBinFileInfo.Voltage == VoltageType.V45 ? 0x45 : (NorriTecBinFile.NorriTecBinFileInfo.Voltage == VoltageType.V15 ? 0x15 : 0x30)));

            //マスクごとにあるかないかが違うオプション
            if (!BaseViewBinFile.Chip.IsMaskChip)
            {
                // The table maps all 16 four-bit values from register 0x11B. CurrentTrimType.Zero
                // is passed first and is also the entry for 0b0111.
                BaseRegister current_reg = new Register<CurrentTrimType>(CurrentTrimType.Zero, new Dictionary<int, CurrentTrimType>
                {
                    {0b0000, CurrentTrimType.Minus39},
                    {0b0001, CurrentTrimType.Minus34},
                    {0b0010, CurrentTrimType.Minus29},
                    {0b0011, CurrentTrimType.Minus23},
                    {0b0100, CurrentTrimType.Minus18},
                    {0b0101, CurrentTrimType.Minus12},
                    {0b0110, CurrentTrimType.Minus6},
                    {0b0111, CurrentTrimType.Zero},
                    {0b1000, CurrentTrimType.Positive5},
                    {0b1001, CurrentTrimType.Positive11},
                    {0b1010, CurrentTrimType.Positive16},
                    {0b1011, CurrentTrimType.Positive23},
                    {0b1100, CurrentTrimType.Positive29},
                    {0b1101, CurrentTrimType.Positive35},
                    {0b1110, CurrentTrimType.Positive42},
                    {0b1111, CurrentTrimType.Positive49},
                }, 0x11B, 1, 4);
                // Each register option is decoded from EvData for the chip's series.
                BaseViewBinFile.Option.Add(OptionItem.CurrentTrim, current_reg, EvData, BaseViewBinFile.Chip.ChipSeries);

                // Only four of the 256 byte values at 0x11E have an entry; V165 is passed first
                // and is also the entry for 0b00000111.
                BaseRegister lvr_reg = new Register<VoltageType>(VoltageType.V165, new Dictionary<int, VoltageType>
                {
                    {0b00000111, VoltageType.V165},
                    {0b11111111, VoltageType.V17},
                    {0b00010011, VoltageType.V18},
                    {0b00110011, VoltageType.V188}
                }, 0x11E, 0, 8);
                BaseViewBinFile.Option.Add(OptionItem.LvrLevel, lvr_reg, EvData, BaseViewBinFile.Chip.ChipSeries);

                // Register 0x11C maps only 0 and 1, to A20000 and A30000.
                BaseRegister current_out_reg = new Register<CurrentType>(CurrentType.A20000, new Dictionary<int, CurrentType>
                {
                    {0b00000000, CurrentType.A20000},
                    {0b00000001, CurrentType.A30000},
                }, 0x11C, 0, 8);
                BaseViewBinFile.Option.Add(OptionItem.OutputCurrent, current_out_reg, EvData, BaseViewBinFile.Chip.ChipSeries);
            }

            if (!BaseViewBinFile.Chip.IsMaskChip)
            {
                BaseViewBinFile.Option.Add(OptionItem.MaxSignalSectionCount, 1984, 1984);
            }
            else
            {
                BaseViewBinFile.Option.Add(OptionItem.MaxSignalSectionCount, MaxSignalSectionCount, MaxSignalSectionCount);
            }

            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);

            // Runs last, after all options have been added.
            PinsCountFilter();
        }

        private void PinsCountFilter()
        {
            // Every pin key starts as a candidate for removal, and each key that matches an ASIC
            // pin is struck from the list.
            List<PinType> unnecessary_id = BaseViewBinFile.Pins.Select(pin => pin.Key).ToList();
            foreach (var asic_pin in Pins)
            {
                foreach (var bin_pin in BaseViewBinFile.Pins)
                {
                    string bin_data_pin = bin_pin.Value.GetOption<PinType>(OptionItem.PinType).Text;
                    if (asic_pin.PortType == AsicPortType.IO)
                    {
                        // An IO pin matches either name with its foot number. For example, Feet 3
                        // matches "IO3" or "O3".
                        if (bin_data_pin == $"{asic_pin.PortType}{asic_pin.Feet}" || bin_data_pin == $"O{asic_pin.Feet}")
                        {
                            unnecessary_id.Remove(bin_pin.Key);
                        }
                    }
                    else
                    {
                        // Other port types match on the port type name alone, whatever the foot
                        // number.
                        if (bin_data_pin == $"{asic_pin.PortType}")
                        {
                            unnecessary_id.Remove(bin_pin.Key);
                        }
                    }
                }
            }

            // Removal waits until both loops finish, so BaseViewBinFile.Pins is not changed while
            // it is being enumerated.
            foreach (PinType id in unnecessary_id)
            {
                BaseViewBinFile.Pins.Remove((id));
            }
        }

        /// <summary>PINのリスト取得</summary>
        private IEnumerable<AsicPin> Pins
        {
            get
            {
                // A non-mask chip takes its pins from the recommended mask for its chip series.
                if (!BinFile.Chip.IsMaskChip)
                {
                    var mask_rom = (AsicMaskRomBase)MaskRomManager.GetBody(BinFileManager.RecommendedMask(BinFile.Chip.ChipSeries, 0, false));
                    return mask_rom.Pins;
                }
                else
                {
                    // A mask chip takes its pins from the ROM body of its own chip.
                    var mask_rom = (AsicMaskRomBase)MaskRomManager.GetBody(BinFileInfo.Chip);
                    return mask_rom.Pins;
                }
            }
        }
        #endregion BaseViewBinFileからのオーバーライド
    }
}
