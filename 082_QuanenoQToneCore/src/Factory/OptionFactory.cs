/*
 * Extension methods that answer per-series questions about chip options. They give the values an
 * item may take, the pins a series has, the step signal for a pin output type, and option display
 * text. All lookups go through four static collections, built once at type initialization and
 * shared by every call. GetPins depends on GetList reading ItemType.Pins from the option tree.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;

namespace Quaneno.QTone.Core.Factory {
    internal static class OptionFactory {

        /// <summary>
        /// Public, so other code reads the same tree instance that GetList uses.
        /// </summary>
        public static readonly OptionListTree OPTION = new OptionListTree();
        private static readonly OptionTextCollection OPTION_TEXT = new OptionTextCollection();
        private static readonly QIOSignalCollection QIO = new QIOSignalCollection();
        private static readonly OutputTypeSignalCollection OUTPUT_SIGNAL = new OutputTypeSignalCollection();

        /// <summary>基於結構編號, 來取得指定結構選項。</summary>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="rules">指定的功能結構。</param>
        /// <param name="ruleEnable">當指定的功能無法使用於編號時, 是否強制啟用。</param>
        public static IOption GetOption(this ChipSeries series, RulesTable rules, bool ruleEnable = true) {
            // Each call returns a new NY2Option; ruleEnable is passed on unchanged.
            return new NY2Option(series, rules, ruleEnable);
        }

        /// <summary>基於結構編號, 來取得指定結構的音符腳位。</summary>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="rules">指定的功能結構。</param>
        /// <param name="ruleEnable">當指定的功能無法使用於編號時, 是否強制啟用。</param>
        public static PinsCollection GetPins(this ChipSeries series, RulesTable rules, bool ruleEnable = true) {
            // For NY2B this yields P0, P1 and P2, giving three NY2Pin entries; when there is no
            // Pins list, GetList returns null and no collection is built.
            var ps = series.GetList<PinType>(ItemType.Pins);
            if (ps != null) {
                var pc = new PinsCollection(series, rules, ruleEnable);
                foreach (var p in ps) {
                    pc[p] = new NY2Pin(series, p, rules, ruleEnable);
                }
                return pc;
            } else return null;
        }

        /// <summary>驗證此編號是否屬於QIO腳位, 並且回傳指定的QIO訊號型態。</summary>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="pin">指定的腳位。</param>
        /// <param name="qio">QIO訊號。</param>
        public static bool GetQIOSignal(this ChipSeries series, PinType pin, out StepOutputSignalType qio) {
            // Sets the out value on both branches, as an out parameter requires; a non-QIO pin
            // gives StepOutputSignalType.None and false.
            if (QIO.ContainPin(series, pin)) {
                qio = QIO.GetQIO(series, pin);
                return true;
            } else {
                qio = StepOutputSignalType.None;
                return false;
            }
        }

        /// <summary>基於指定的列舉成員, 來回傳描述文字。</summary>
        /// <typeparam name="T"><see cref="Quaneno.Bin.Core.Options" />下的任一列舉型別。</typeparam>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="value">列舉成員。</param>
        public static string GetOptionText<T>(this ChipSeries series, T value) {
            return OPTION_TEXT.GetText<T>(series, value);
        }

        /// <summary>基於指定的功能列舉, 來回傳描述文字。</summary>
        /// <typeparam name="T"><see cref="Quaneno.Bin.Core.Options" />下的任一列舉型別。</typeparam>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="type">功能成員。</param>
        /// <param name="value">列舉成員。</param>
        public static string GetOptionText<T>(this ChipSeries series, ItemType type, T value) {
            return OPTION_TEXT.GetText<T>(series, type, value);
        }

        /// <summary>基於指定的成員來回傳功能陣列集。</summary>
        /// <typeparam name="T">成員陣列的本地型別。</typeparam>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="type">指定的功能成員。</param>
        public static T[] GetList<T>(this ChipSeries series, ItemType type) {
            // Checks the series before indexing, so an unknown series returns null instead of the
            // Dictionary indexer throwing KeyNotFoundException; a missing item type also returns
            // null.
            if (OPTION.ContainsKey(series) && OPTION[series].ContainsKey(type)) {
                return OPTION[series].GetItems<T>(type);
            } else return null;
        }

        /// <summary>由輸出型態取得輸出訊號型態。</summary>
        /// <param name="series">指定的結構編號。</param>
        /// <param name="outputType">指定的腳位輸出型態。</param>
        /// <returns>回傳指定的輸出訊號型態。</returns>
        public static StepOutputSignalType GetOutputSignal(this ChipSeries series, PinOutputType outputType) {
            return OUTPUT_SIGNAL.GetSignalType(series, outputType);
        }
    }
}
