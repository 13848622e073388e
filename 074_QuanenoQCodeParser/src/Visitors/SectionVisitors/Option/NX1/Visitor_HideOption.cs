/*
 * Reads four option entries, each looked up by its literal token name through GetValue. Two
 * entries are only checked for Enable or Disable and change no setting. One parses a voltage into
 * the OSC options, and one reserves a port pin when enabled. Any other value is reported as an
 * invalid value.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Visitors.SectionVisitors;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    /// <summary>
    /// [OPTION] 秘匿オプション
    /// </summary>
    class Visitor_HideOption : OptionItemVisitor
    {
        /// <summary>
        /// 適切なサービスを割り当てて初期化します
        /// </summary>
        public Visitor_HideOption(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // 秘匿オプションを追加
            Service.TokenTable.AddRange(new string[]{
                "Debug_MIDI_CONVERTER_VERSION",
                "Validate_VR_State",
                "Release_PP_Leakage",
                "MIDI_Codec",
                "MIDI_Channel",
                "MIDI_Sample_Rate",
                "TimeBase",
                "SPI_Flash_Voltage",
            });
        }

        /// <summary>
        /// 各オプションを解析
        /// </summary>
        public override void Visit()
        {
            // 処理::秘匿オプション
            MIDI_CONVERTER_VERSION();
            Validate_VR_State();
            SPI_Flash_Voltage();
            Release_PP_Leakage();
        }

        /// <summary>
        /// 秘匿オプション<br />
        /// [OPTION] <br />
        /// Debug_MIDI_CONVERTER_VERSION = Enable | Disable
        /// 移行作業用コンバータのバージョンを表示
        /// </summary>
        private void MIDI_CONVERTER_VERSION()
        {
            // When GetValue yields false the method ends without a report; stmt is used only for
            // the error call after a successful read.
            const string token = "Debug_MIDI_CONVERTER_VERSION";
            var stmt = default(CodeVariableAssignStatement);
            var value = string.Empty;
            if (GetValue(token, out stmt, out value))
            {
                // Enable and Disable both return here without changing any option, so this entry
                // is validated but sets nothing.
                if (IsMatch(value, "Enable"))
                {
                    // 実装OFF
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// 秘匿オプション<br />
        /// [OPTION] <br />
        /// Validate_VR_State = Enable | Disable
        /// テストパターンのバージョンチェック
        /// </summary>
        private void Validate_VR_State()
        {
            const string token = "Validate_VR_State";
            var stmt = default(CodeVariableAssignStatement);
            var value = string.Empty;
            if (GetValue(token, out stmt, out value))
            {
                // As with Debug_MIDI_CONVERTER_VERSION, both accepted values return without
                // touching ParseInfo.
                if (IsMatch(value, "Enable"))
                {
                    // 実装OFF
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }

        }

        /// <summary>
        /// [OPTION] <br />
        /// SPI_Flash_Voltage = 3.3V | 2.5V | 1.8V
        /// </summary>
        private void SPI_Flash_Voltage()
        {
            const string token = "SPI_Flash_Voltage";
            var stmt = default(CodeVariableAssignStatement);
            var value = string.Empty;
            if (GetValue(token, out stmt, out value))
            {
                VoltageMode mode;
                // VoltageConverter.TryParse decides which texts map to a VoltageMode; on failure
                // the OSC voltage field is not written and the statement is flagged.
                if (VoltageConverter.TryParse(value, out mode))
                {
                    ParseInfo.Options.OSC.SPI_Flash_Voltage = mode;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Unlike the other three entries, this one changes pin state rather than an option field.
        /// </summary>
        private void Release_PP_Leakage()
        {
            const string token = "Release_PP_Leakage";
            var stmt = default(CodeVariableAssignStatement);
            var value = string.Empty;
            if (GetValue(token, out stmt, out value))
            {
                // Enable records port C pin 15 as RESERVE in the shared IoPinManager; Disable
                // leaves the pin table unchanged.
                if (IsMatch(value, "Enable"))
                {
                    //PortC15 のピン情報を設定する
                    ParseInfo.IoPinManager.SetPin(
                        new IoPin(MicronPort.C, 15), IOPinUsedType.RESERVE, false);
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
