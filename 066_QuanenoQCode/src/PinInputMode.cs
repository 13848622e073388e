/*
 * Names input modes for a pin. UNKNOWN is 0 and the default, and the documented modes FLOATING to
 * RFC_CX take 1 to 8. Many further names take implicit values from 9 on. The final block maps
 * other spellings onto FLOATING, PULLHIGH, PULL_LOW, MATRIX, CMOS or None, so each compares equal
 * to its target.
 */
namespace Quaneno.QCode
{
    internal enum PinInputMode
    {
        /// <summary>
        /// As 0, UNKNOWN is what an unassigned PinInputMode holds.
        /// </summary>
        UNKNOWN,

        /// <summary>High-Zゲート</summary>
        FLOATING,

        /// <summary>プルアップ抵抗接続</summary>
        PULLHIGH,

        /// <summary>タッチ専用プルアップ接続</summary>
        PULLHIGH_RC,

        /// <summary>プルダウン接続（NY4正逆論理ビット[2]初期値0と結線による）</summary>
        PULL_LOW,

        /// <summary>マトリクス専用ピン</summary>
        MATRIX,

        /// <summary>入力プルアップ</summary>
        BIDIR_PULLHIGH,

        /// <summary>出力オープンドレイン／High-Z入力</summary>
        BIDIR_OD,

        /// <summary>ワンウイヤーＣ（Ｃネットワーク）［NY9Tのみ］</summary>
        RFC_CX,
        // Names the chip compilers (068-072) and the editor (076) use.
        Apereodical,
        AtHelf,
        Bare,
        Both,
        BOTTOM_WAKEUP,
        CAPTURE_PINSTATUS_ONLY,
        CMOS,
        CMOS_1_65V,
        CmosPullLow,
        Default,
        DefaultFloating,
        DefaultPullDown,
        dir_p,
        DynamicPull,
        Everloop,
        GPInputStateOfOpenDrain,
        GPInputStateOfPull,
        GPIO_IMODE_OD,
        GPIO_IMODE_PD,
        HI_Z_BOTH,
        HI_Z_NEGATIVE,
        HI_Z_PLUSE,
        HIGH_IMPEDANCE_INPUT,
        INPUT_INTERRUPT_FAST_DEBOUNCE,
        /// <summary>
        /// INPUT_PULLDOWN, PULL_DOWN_CMOS and PULL_DOWN_NMOS are separate values, not equal to
        /// PULL_LOW (4).
        /// </summary>
        INPUT_PULLDOWN,
        InputIO_OpenDrain,
        InputIO_PullHigh,
        INPUTStateOfOpenDrain,
        INPUTStateOfPull,
        InputStateVIO,
        InputUnkown,
        Interrupt,
        IRD_NORMAL,
        IRD_SHORT,
        KEY_SCAN_INPUT,
        LTT,
        LVD,
        MatrixOutput,
        NMOS,
        /// <summary>
        /// None is a value of its own, not UNKNOWN; _None below shares it.
        /// </summary>
        None,
        Normal,
        NormalClosedKey,
        NormalClosedKeyPullLow,
        OD,
        OutputStateQIO,
        OutputStateVIO,
        PH,
        /// <summary>
        /// PIM_NOPULL_SCHMITT is a value of its own, while PIM_NOPULL below equals FLOATING.
        /// </summary>
        PIM_NOPULL_SCHMITT,
        PIM_PULLUP_NMOS,
        PIM_PULLUP_NMOS_SCHMITT,
        PTLF,
        PTLH,
        Pull,
        PULL_DOWN_CMOS,
        PULL_DOWN_NMOS,
        /// <summary>
        /// PULLHIGH_RESISTOR and PullUpResist are separate values, not equal to PULLHIGH (2).
        /// </summary>
        PULLHIGH_RESISTOR,
        PullUpResist,
        Pulse,
        PushPull,
        QuickHigh,
        Rising,
        SCHMITT,
        ShareRegPull,
        StrongPullUp,
        ToggleSwitch,
        TTL,
        TTL_OR_05VCC,
        WakeupOnChange,
        WakeupOnHigh,
        WeakPullUp,
        WKUP,
        _None = None,
        Cmos = CMOS,
        FLOAT = FLOATING,
        Float = FLOATING,
        Floating = FLOATING,
        InputFloating = FLOATING,
        InputPullHigh = PULLHIGH,
        InputPullUp = PULLHIGH,
        Matrix = MATRIX,
        /// <summary>
        /// NoPull and PIM_NOPULL both take FLOATING's value 1.
        /// </summary>
        NoPull = FLOATING,
        PIM_NOPULL = FLOATING,
        PIM_PULLUP = PULLHIGH,
        Pull_High = PULLHIGH,
        Pull_Low = PULL_LOW,
        PullHigh = PULLHIGH,
        PullLow = PULL_LOW,
        PullUp = PULLHIGH,
        PULLUP_INPUT = PULLHIGH,
    }
}
