using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    // ここに独自の ID を追加した場合には、ChangePinEssential.PinOptionId にも同じく追加しておく必要があります。
    public enum PinOptionId
    {
        /// <summary>
        /// UNKNOWN is the zero value; keep the member list in step with the one named in the header
        /// comment when adding IDs.
        /// </summary>
        UNKNOWN,

        /// <summary>入出力モードの設定を指します。</summary>
        MODE,

        /// <summary>入出力方向設定を指します。</summary>
        DIRECTION,

        /// <summary>GPI ポートの入力モード設定を指します。</summary>
        INPUT_MODE,

        /// <summary>GPI ポートの入力抵抗値を指します。</summary>
        INPUT_RESISTOR,

        /// <summary>GPI ポートのトリガ条件を指します。</summary>
        INPUT_TRIGGER,

        /// <summary>GPO ポートの出力構成を指します。</summary>
        OUTPUT_MODE,

        /// <summary>使用していない GPO ポートの行き先を指します。</summary>
        OUTPUT_CONNECT,

        /// <summary>出力電流駆動定数を指します。</summary>
        OUTPUT_CURRENT,

        /// <summary>プログラム開始時の出力レベルを指します。</summary>
        OUTPUT_INITIAL,

        /// <summary>
        /// 出力ビジーの設定を指します。
        /// 出力ビジーを省略した場合は、出力ビジー有効なので、警告が表示されます。
        /// 明示的に出力ビジー有効を指定するか、"not set" を指定すると、警告が表示されないようになります。
        /// </summary>
        OUTPUT_BUSY,
        // Names the chip compilers (068-072) and the editor (076) use.
        Output,
        OutputPwm,
        INITIAL_VALUE = OUTPUT_INITIAL,
        INNER_RESISTER_USED = INPUT_RESISTOR,
        InputMode = INPUT_MODE,
        OutputBusy = OUTPUT_BUSY,
        OutputBusyMode = OUTPUT_BUSY,
        OutputCurrent = OUTPUT_CURRENT,
        OutputInitial = OUTPUT_INITIAL,
        OutputType = OUTPUT_MODE,
        PullHighResistor = INPUT_RESISTOR,
        Resistor = INPUT_RESISTOR,
        TRIGGER_TYPE = INPUT_TRIGGER,
        TriggerCondition = INPUT_TRIGGER,
        TriggerMode = INPUT_TRIGGER,
        TriggerType = INPUT_TRIGGER,
    }
}
