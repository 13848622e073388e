/*
 * Contract for deriving per-chip settings: Convert yields a file config and GetQMidiConfig yields
 * a QMidi config, both selected by the target ChipFamily.
 */
using System;
namespace Quaneno.MIDIConverter.Core {
    internal interface IConvertQmdFileConfig {
        //変換先ChipのQmdFileConfigを切り替える際に、
        //ごにょごにょする
        IQmdFileConfig Convert(Quaneno.Core.ChipFamily targetChipFamily);
        //ターゲットCHIPに対応するQMidiConfigを生成する
        AbstractQMidiConfig GetQMidiConfig(Quaneno.Core.ChipFamily targetChipFamily);
    }
}
