using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// MicronPinオブジェクトの出力タイプを表す列挙型です。
    /// </summary>
    public enum MicronPinOutputType
    {
        /// <summary>
        /// ノーマル出力を表します。
        /// </summary>
        [Description("normal")]
        NORMAL = 0,
        /// <summary>
        /// ラージシンク出力を表します。
        /// </summary>
        [Description("large sink")]
        LARGE_SINK = 1,
        /// <summary>
        /// ラージシンク 33% 出力を表します。
        /// </summary>
        [Description("large sink 33%")]
        LARGE_SINK_33 = 2,
        /// <summary>
        /// ラージシンク 50% 出力を表します。
        /// </summary>
        [Description("large sink 50%")]
        LARGE_SINK_50 = 3,
        /// <summary>
        /// ラージシンク 83% 出力を表します。
        /// </summary>
        [Description("large sink 83%")]
        LARGE_SINK_83 = 4,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink")]
        CONST_SINK = 5,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 33%")]
        CONST_SINK_33 = 6,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 50%")]
        CONST_SINK_50 = 7,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 66%")]
        CONST_SINK_66 = 8,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 83%")]
        CONST_SINK_83 = 9,
        /// <summary>
        /// ウルトラ
        /// </summary>
        [Description("ultra")]
        ULTRA = 10,
        /// <summary>
        /// 不明な出力モードです
        /// </summary>
        [Description("not set")]
        UNKNOWN = 11,
        Undefined = UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        CONST_SINK_80 = 12,
        CompOut = 13,
        CompOutOnlyOnOpenDrain = 14,
        DataOut = 15,
        DataOutOnlyOnOpenDrain = 16,
        DriveOutput = 17,
        ExtraHighCurrentDriving = 18,
        ExtraHighSinkOutput = 19,
        FixedHigh = 20,
        FixedHighOnlyOnOpenDrain = 21,
        FixedLow = 22,
        FixedLowOnlyOnOpenDrain = 23,
        HIGH = 24,
        High = HIGH,
        HighCurrentDriving = 25,
        HighSinkOutput = 26,
        IOGroup_Sink1 = 27,
        LARGE_SINK_80 = 28,
        LowCurrentDriving = 29,
        LowSinkOutput = 30,
        MediumCurrentDriving = 31,
        NoSet = 32,
        Normal = NORMAL,
        NormalSinkOutput = 33,
        PushPull = 34,
        REVERSE = 35,
        Sink0_Sink3 = 36,
        Sink0_Sink4_50pct = 37,
        Sink0_Sink4_50pct_Sink1_50pct = 38,
        Sink0_Sink4_Top = 39,
        Sink0_Sink4_Top_50pct = 40,
        Sink0_Sink4_Top_50pct_Sink1_50pct = 41,
        Sink0_Sink4_Top_75pct = 42,
        Sink0_Sink4_Top_75pct_Sink1_75pct = 43,
        Strong = 44,
        Weak = 45
    }
}
