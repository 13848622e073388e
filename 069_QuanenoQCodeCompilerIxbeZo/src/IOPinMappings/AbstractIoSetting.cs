/*
 * Works out how every pin of a target chip is used and configured. Allocate copies the pins of
 * TargetBody, lets the subclass's DoAllocate sort them into direct-input, matrix-input,
 * matrix-output and output lists, makes every leftover pin an output, sets modes for pins reserved
 * to special usages, and then runs PopulatePinSetting to store a PinIOSetting per pin and copy it
 * onto the Pin objects. Set TargetBody, and call ReservePin and SetPullHighResistor, before
 * Allocate. DirectInputPins, OutputPins and InputPins throw until Allocate has filled the pin
 * list. Reset clears all of this state, including reservations and pull-ups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    /// <summary>
    /// 入出力設定の抽象クラス
    /// </summary>
    abstract class AbstractIoSetting : IIxbeZoIoInfo
    {
        /// <summary>
        /// 実際の割り当てを行います
        /// </summary>
        protected abstract void DoAllocate();

        // ============================================================

        private List<Pin> pins = new List<Pin>();

        /// <summary>
        /// ダイレクト入力 に使用するピンを保持するヘ
        /// </summary>
        private List<PinName> directInputPins = new List<PinName>();
        /// <summary>
        /// マトリクス入力 に使用するピンを保持するヘ
        /// </summary>
        private List<PinName> matrixInputPins = new List<PinName>();
        /// <summary>
        /// マトリクス出力 に使用するピンを保持するヘ
        /// </summary>
        private List<PinName> matrixOutputPins = new List<PinName>();
        /// <summary>
        /// DOUT 等で使用されるピンを保持する
        /// </summary>
        private List<PinName> outputPins = new List<PinName>();
        /// <summary>
        /// RESET 等の特殊機能に割り当てられているピンを保持する
        /// </summary>
        private Dictionary<SpecialUsage, PinName> specialPins = new Dictionary<SpecialUsage, PinName>();
        /// <summary>
        /// この設定が反映されている文
        /// </summary>
        private Dictionary<IxbeZoIoStatementType, IElement> stmtNodes = new Dictionary<IxbeZoIoStatementType, IElement>();

        /// <summary>
        /// pin の解放など 最終状態での 解決のための 情報
        /// </summary>
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        /// <summary>
        /// プルアップ設定
        /// </summary>
        private Dictionary<PinName, Quaneno.Core.PullHighR> phrMap = new Dictionary<PinName, Quaneno.Core.PullHighR>();



        // ------------------------------------------------------------


        /// <summary>
        /// 初期化する
        /// </summary>
        protected AbstractIoSetting()
        {

        }

        /// <summary>
        /// 割り当ての対象となる ASICBody を直接取得します
        /// </summary>
        public Quaneno.Core.IMicronMaskRom TargetBody { get; set; }

       

        /// <summary>
        /// 対象のピンを割り当てないように予約する
        /// </summary>
        /// <param name="usage">用途</param>
        /// <param name="pinName">完全名称</param>
        public virtual void ReservePin(SpecialUsage usage, PinName pinName)
        {
            // A null name is ignored. Reserving the same usage again replaces its earlier pin,
            // because each usage holds only one pin.
            if (pinName != null)
            {
                specialPins[usage] = pinName;
            }
        }

        /// <summary>
        /// この設定にあるピンの一覧
        /// </summary>
        public IEnumerable<Pin> Pins
        {
            get
            {
                return pins; // 単なる参照で返す リードオンリーで扱うこと
            }
        }

        /// <summary>
        /// ダイレクト入力 に使用するピンを取得します
        /// </summary>
        public IEnumerable<Pin> DirectInputPins
        {
            get
            {
                // An empty list means Allocate has not run yet. It also means the target has no
                // pins, so on such a target this getter always throws.
                if (pins.Count == 0)
                    throw new System.ArgumentException("not allocated yet");

                // Turns names into Pin objects, keeping the order of directInputPins. Names with
                // no matching chip pin, such as GND or VDD, are dropped. The sequence is lazy and
                // reads the lists only when it is enumerated.
                return directInputPins
                    .Select(o =>
                    {
                        return pins.FirstOrDefault(p => p.Name == o);
                    })
                    .Where(o => o != null);
            }
        }
        /// <summary>
        /// DOUT 等のピンを取得します
        /// </summary>
        public IEnumerable<Pin> OutputPins
        {
            get
            {
                if (pins.Count == 0)
                    throw new System.ArgumentException("not allocated yet");
                else
                    return outputPins
                        .Select(o => pins.FirstOrDefault(p => p.Name == o))
                        .Where(o => o != null);
            }
        }
        /// <summary>
        /// マトリクス入力ピン、マトリクス出力ピンの対を取得します
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> MatrixPins
        {
            get
            {
                // Gives every combination of the two lists, with the first item taken from
                // matrixOutputPins. For example, 2 outputs and 3 inputs give 6 tuples, and an
                // empty list on either side gives none. Unlike the other getters, it does not
                // check whether Allocate has run.
                foreach (var input in matrixOutputPins)
                    foreach (var output in matrixInputPins)
                        yield return new Tuple<PinName, PinName>(input, output);
            }
        }
        /// <summary>
        /// マトリクスのピンの対とダイレクト入力ピンを合わせた入力ピンを取得します
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> InputPins
        {
            get
            {
                // This getter is an iterator, so the check runs on the first MoveNext and not when
                // the property is read.
                if (pins.Count == 0)
                    throw new System.ArgumentException("not allocated yet");

                // Matrix pairs come first, then one tuple per direct input with a null second
                // item. For example, a 2×2 matrix plus one direct input gives 5 tuples, and the
                // last is (name, null).
                var ret = new List<Tuple<PinName, PinName>>();
                ret.AddRange(MatrixPins);
                foreach (var pin in DirectInputPins)
                {
                    var tuple = new Tuple<PinName, PinName>(pin.Name, null);
                    ret.Add(tuple);
                }
                foreach (var r in ret)
                    yield return r;
            }
        }
        /// <summary>
        /// 特別用途で使用するピンを取得します
        /// </summary>
        public IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins
        {
            get
            {
                // Gives one tuple per reserved usage, in the dictionary's enumeration order.
                foreach (var p in specialPins)
                    yield return new Tuple<SpecialUsage, PinName>(p.Key, p.Value);
            }
        }

        /// <summary>
        /// この設定が反映されている文ノードを設定する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="node"></param>
        public void SetStatementNode(IxbeZoIoStatementType type, IElement node)
        {
            // Keeps one node per statement type; a later call replaces the earlier node.
            stmtNodes[type] = node;
        }

        /// <summary>
        /// この設定が反映されているノードを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IElement GetStatementNodes(IxbeZoIoStatementType type)
        {
            // Returns null when no node has been set for this type.
            if (stmtNodes.ContainsKey(type))
                return stmtNodes[type];
            else
                return null;
        }

        /// <summary>
        /// 全てのピンを該当する P ポートの資源に割り当てます
        /// </summary>
        public void Allocate()
        {
            // Adds a new Pin for each target pin, using its port and feet. The list is appended
            // to, not replaced, so a second Allocate without Reset adds a second copy of every
            // pin.
            pins.AddRange(TargetBody.Pins.Select(o => new Pin(o.Port , o.Feet)));

            // The subclass fills the pin lists here through the Add* methods. The leftover step
            // that follows depends on those lists.
            DoAllocate();

            // とりあえず未使用のピンは出力ピンにしておく
            AddOutputPins(Pins
                .Where(o => !IsUsed(o.Name))
                .Select(o => o.Name)
            );

            // Reserved pins count as used, so the step above never made them outputs. A usage not
            // listed in the chain below leaves the pin's mode unchanged, and IOEXP_SDA and
            // IOEXP_SCL both give IOEXP.
            foreach (var kvp in ReservedPins)
            {
                var u = kvp.Item1; // usage
                var n = kvp.Item2; // pin name

                // A reserved name that matches no chip pin is skipped.
                var found = Pins.FirstOrDefault(o => o.Name == n);
                if (found != null)
                {
                    if (u == IxbeZoSpecialUsage.RESET)
                        found.Mode = PinMode.W_RESET;
                    else if (u == IxbeZoSpecialUsage.IR_RX)
                        found.Mode = PinMode.IR_RX;
                    else if (u == IxbeZoSpecialUsage.IR_TX)
                        found.Mode = PinMode.IR_TX;
                    else if (u == IxbeZoSpecialUsage.SC_IR_DATA)
                        found.Mode = PinMode.SC_IR_DATA;
                    else if (u == IxbeZoSpecialUsage.SC_SPI_CLOCK)
                        found.Mode = PinMode.SC_SPI_CLOCK;
                    else if (u == IxbeZoSpecialUsage.SC_SPI_DATA)
                        found.Mode = PinMode.SC_SPI_DATA;
                    else if (u == IxbeZoSpecialUsage.I2C_CLOCK)
                    {
                        found.Mode = PinMode.I2C_CLOCK;
                    }
                    else if (u == IxbeZoSpecialUsage.I2C_DATA)
                    {
                        found.Mode = PinMode.I2C_DATA;
                    }
                    else if (u == IxbeZoSpecialUsage.IOEXP_SDA)
                    {
                        found.Mode = PinMode.IOEXP;
                    }
                    else if (u == IxbeZoSpecialUsage.IOEXP_SCL)
                    {
                        found.Mode = PinMode.IOEXP;
                    }
                    
                }
            }
            // For reserved pins, SetPinSetting then writes setting.Mode over the mode chosen
            // above. Output pins get no stored setting here, so SettingOf returns a default for
            // them.
            PopulatePinSetting();
        }

        /// <summary>
        /// PinSetting に ピン番号による設定情報を同期させます
        /// </summary>
        protected virtual void PopulatePinSetting()
        {
            // Each matrix input that is a real chip pin gets the matrix-input setting.
            foreach (var pinName in matrixInputPins)
            {
                var found = Pins.FirstOrDefault(o => o.Name == pinName);
                if (found != null)
                {
                    SetPinSetting(pinName, PinSettings.ForMatrixInput);
                }
            }
            foreach (var pinName in matrixOutputPins)
            {
                // GND may appear among the matrix outputs; it gets no setting because it is not a
                // chip pin.
                if (pinName != PinName.GND)
                {
                    var found = Pins.FirstOrDefault(o => o.Name == pinName);
                    if (found != null)
                    {
                        SetPinSetting(pinName, PinSettings.ForMatrixOutput);
                    }
                }
            }
            // Special pins are not checked against the chip's pins. A name that matches none still
            // gets an entry in pinSettings, and in debug builds the assert fires.
            foreach (var kvp in specialPins)
            {
                var setting = PinSettings.GetFor(kvp.Key);
                SetPinSetting(kvp.Value, setting);
            }

            // --------------

            foreach (var pin in Pins)
            {
                // Pull-ups are applied last, so a value from phrMap overrides any value a setting
                // has put on the pin.
                if (IsPullHighResistorSet(pin.Name))
                {
                    pin.PullHighResist = GetPullHighResistorFor(pin.Name);
                }
            }
        }



        /// <summary>
        /// ピンに対し入出力設定を保存します
        /// </summary>
        /// <param name="name">ピン名</param>
        /// <param name="setting">設定</param>
        protected void SetPinSetting(PinName name, PinIOSetting setting)
        { 
            // A null name stores nothing and changes no pin.
            if (name == null)
                return;

            // ピン番号ではない回路としての設定を保存
            this.pinSettings[name] = setting;

            // ASICBody への設定
            var pin = pins.FirstOrDefault(o => o.Name == name);
            // The assert only fires in debug builds. In release builds a name that matches no chip
            // pin keeps its stored setting but changes no pin.
            Debug.Assert(pin != null);
            if (pin != null)
            {
                pin.Mode = setting.Mode;

                pin.InputMode = setting.InputMode;
                pin.OutputMode = setting.OutputMode;
                pin.OutputInitState = setting.OutputInitState;
                // Turns enum values into booleans. OutputBusy Low gives true and any other value
                // gives false; in the same way, only TriggerType High sets HighTrigger.
                pin.OutputBusyLow = setting.OutputBusy == PinOutputBusy.Low;
                pin.HighTrigger = setting.TriggerType == PinTriggerType.High;

                // The pin's pull-up value changes only when the setting marks one as set;
                // otherwise the existing value is kept.
                if (setting.PullHighResistSetted)
                {
                    pin.PullHighResist = setting.PullHighResist;
                }
            }
        }

        /// <summary>
        /// 指定したピンに対し反映されている設定情報を取得します
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public PinIOSetting SettingOf(PinName pin)
        {
            // An unknown pin gets a new default setting that is not stored, so changes made to it
            // are lost.
            if (pinSettings.ContainsKey(pin))
                return pinSettings[pin];
            else
                return new PinIOSetting();
        }

        // ------------------------

        /// <summary>
        /// ダイレクト入力を行う ピンを追加します
        /// </summary>
        /// <param name="pins"></param>
        protected void AddDirectInputPins(IEnumerable<PinName> pins)
        {
            // Names are recorded even for GND and VDD; only the chip pins that match by Port and
            // Feet get a Usage. The input sequence is enumerated twice, once here and once in the
            // loop below.
            directInputPins.AddRange(pins);
            foreach (var pin in pins)
            {
                if (pin != PinName.GND && pin != PinName.VDD)
                {
                    var port = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                    if (port != null)
                    {
                        port.Usage = IxbeZoSpecialUsage.DIRECT_INPUT;
                    }
                }
            }
        }

        /// <summary>
        /// マトリクス入力を行う ピンを追加します
        /// </summary>
        /// <param name="pins"></param>
        protected void AddMatrixInputPins(IEnumerable<PinName> pins)
        {
            // Same pattern as for direct inputs, but the matching chip pins are marked
            // MATRIX_INPUT.
            matrixInputPins.AddRange(pins);
            foreach (var pin in pins)
            {
                if (pin != PinName.GND && pin != PinName.VDD)
                {
                    var port = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                    if (port != null)
                    {
                        port.Usage = IxbeZoSpecialUsage.MATRIX_INPUT;
                    }
                }
            }
        }

        /// <summary>
        /// マトリクス出力を行う ピンを追加します
        /// </summary>
        /// <param name="pins"></param>
        protected void AddMatrixOutputPins(IEnumerable<PinName> pins)
        {
            // Matching chip pins are marked MATRIX_OUTPUT; GND and VDD are kept in the list only.
            matrixOutputPins.AddRange(pins);
            foreach (var pin in pins)
            {
                if (pin != PinName.GND && pin != PinName.VDD)
                {
                    var port = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                    if (port != null)
                    {
                        port.Usage = IxbeZoSpecialUsage.MATRIX_OUTPUT;
                    }
                }
            }
        }

        /// <summary>
        /// 出力を行う ピンを追加します
        /// </summary>
        /// <param name="pins"></param>
        protected void AddOutputPins(IEnumerable<PinName> pins)
        {
            // Allocate's leftover pins pass through here, so every unused chip pin ends up marked
            // DIRECT_OUTPUT.
            outputPins.AddRange(pins);
            foreach (var pin in pins)
            {
                if (pin != PinName.GND && pin != PinName.VDD)
                {
                    var port = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
                    if (port != null)
                    {
                        port.Usage = IxbeZoSpecialUsage.DIRECT_OUTPUT;
                    }
                }
            }
        }

        /// <summary>
        /// 用途前提のために予約されているピンかを知らせます
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        protected bool IsReserved(PinName pin)
        {
            // A pin is reserved when any special usage names it.
            return specialPins.Values.Contains(pin);
        }

        /// <summary>
        /// 使用していることが確定しているか知らせます。
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        protected bool IsUsed(PinName pin)
        {
            // outputPins is not consulted. A pin that a subclass adds only as an output is still
            // unused here, so Allocate adds it to the output list again.
            if (IsReserved(pin))
                return true;

            return directInputPins.Any(o => o == pin)
                || matrixInputPins.Any(o => o == pin)
                || matrixOutputPins.Any(o => o == pin)
            ;
        }


        /// <summary>
        /// プルアップ抵抗を設定する
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="r"></param>
        public void SetPullHighResistor(PinName pin, Quaneno.Core.PullHighR r)
        {
            // Recreates the map if it is null, so callers need not check it.
            if (phrMap == null)
            {
                phrMap = new Dictionary<PinName, Quaneno.Core.PullHighR>();
            }
            // A later call for the same pin replaces the earlier resistor.
            phrMap[pin] = r;
        }

        /// <summary>
        /// プルアップ抵抗が設定されたピンを取得する
        /// </summary>
        public IEnumerable<PinName> PullHighResistorPins
        {
            get
            {
                if (phrMap == null)
                {
                    return new PinName[] { };
                }
                else
                {
                    // This is the map's live key collection, so later calls to SetPullHighResistor
                    // show up in it.
                    return phrMap.Keys;
                }
            }
        }

        /// <summary>
        /// ピンにプルアップ抵抗が設定されているか取得する
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public bool IsPullHighResistorSet(PinName pin)
        {
            if (phrMap == null)
            {
                return false;
            }
            else
            {
                return phrMap.ContainsKey(pin);
            }
        }

        /// <summary>
        /// ピンのプルアップ抵抗を取得する
        /// </summary>
        /// <param name="pin"></param>
        /// <returns></returns>
        public Quaneno.Core.PullHighR GetPullHighResistorFor(PinName pin)
        {
            // The dictionary indexer throws KeyNotFoundException when the pin has no entry. Call
            // IsPullHighResistorSet first, as PopulatePinSetting does.
            return phrMap[pin];
        }

        /// <summary>
        /// リセットする
        /// </summary>
        public virtual void Reset()
        {
            // Reservations and pull-ups are cleared too and must be set again before the next
            // Allocate. TargetBody is kept.
            pins.Clear();

            /// <summary>
            /// ダイレクト入力 に使用するピンを保持するヘ
            /// </summary>
            directInputPins.Clear();
            /// <summary>
            /// マトリクス入力 に使用するピンを保持するヘ
            /// </summary>
            matrixInputPins.Clear();
            /// <summary>
            /// マトリクス出力 に使用するピンを保持するヘ
            /// </summary>
            matrixOutputPins.Clear();
            /// <summary>
            /// DOUT 等で使用されるピンを保持する
            /// </summary>
            outputPins.Clear();
            /// <summary>
            /// RESET 等の特殊機能に割り当てられているピンを保持する
            /// </summary>
            specialPins.Clear();
            /// <summary>
            /// この設定が反映されている文
            /// </summary>
            stmtNodes.Clear();

            /// <summary>
            /// pin による 設定情報
            /// </summary>
            pinSettings.Clear();

            phrMap.Clear();
        }
    }
}
