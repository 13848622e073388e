using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// NY4の音声フレームサイズを表す列挙型です。
    /// </summary>
    public enum NY4VoiceFrameSize
    {
        /// <summary>
        /// 不明なフレームサイズであることを表します。
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// 長いフレームサイズであることを表します。
        /// </summary>
        [Description("Long")]
        LONG = 64,
        /// <summary>
        /// 短いフレームサイズであることを表します。
        /// </summary>
        [Description("Short")]
        SHORT = 32,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Composite</summary>
        [Description("Composite")]
        Composite = 65,
        /// <summary>Default</summary>
        [Description("Default")]
        Default = 66,
        /// <summary>FRAME_512</summary>
        [Description("FRAME_512")]
        FRAME_512 = 512,
        /// <summary>FS_32</summary>
        [Description("FS_32")]
        FS_32 = 513,
        /// <summary>FS_64</summary>
        [Description("FS_64")]
        FS_64 = 514,
        /// <summary>Another name for FS_32.</summary>
        Frame32 = FS_32,
        /// <summary>Another name for FS_32.</summary>
        FrameBytes32 = FS_32,
        /// <summary>Another name for FS_64.</summary>
        FrameBytes64 = FS_64,
        /// <summary>Another name for FS_32.</summary>
        FrameSize32 = FS_32,
        /// <summary>Another name for FS_64.</summary>
        FrameSize64 = FS_64,
        /// <summary>FrameSize_288</summary>
        [Description("FrameSize_288")]
        FrameSize_288 = 288,
        /// <summary>Fs</summary>
        [Description("Fs")]
        Fs = 515,
        /// <summary>LARGE</summary>
        [Description("LARGE")]
        LARGE = 516,
        /// <summary>Another name for FS_64.</summary>
        Length_64 = FS_64,
        /// <summary>Another name for LONG.</summary>
        Long = LONG,
        /// <summary>Nmsv4VoiceFrameLarge</summary>
        [Description("Nmsv4VoiceFrameLarge")]
        Nmsv4VoiceFrameLarge = 517,
        /// <summary>Normal</summary>
        [Description("Normal")]
        Normal = 518,
        /// <summary>Ns</summary>
        [Description("Ns")]
        Ns = 519,
        /// <summary>Another name for FS_32.</summary>
        Q32 = FS_32,
        /// <summary>SMALL</summary>
        [Description("SMALL")]
        SMALL = 520,
        /// <summary>Second2</summary>
        [Description("Second2")]
        Second2 = 521,
        /// <summary>Another name for FS_32.</summary>
        VF32 = FS_32,
        /// <summary>Another name for FS_32.</summary>
        _32 = FS_32,
        /// <summary>Another name for FS_32.</summary>
        _32ms = FS_32,
        /// <summary>Another name for FS_64.</summary>
        _64 = FS_64,
        /// <summary>Another name for FS_64.</summary>
        _64ms = FS_64
    }
}
