/*
 * Declares the option enums for bin files. Most members carry a Description label for display.
 * Values follow declaration order, except in PwmIoFrameRate, where each value equals its frequency
 * in hertz.
 */
namespace Quaneno.Bin.Core.Options
{
    // 20150807

    // 20160229
    // 修改Enum名稱及說明文字
    public enum ExckiToInstClockType
    {
        // 20150807
        [System.ComponentModel.Description("Async")]
        Async,

        // 20150807
        [System.ComponentModel.Description("Sync")]
        Sync,
    }

    // 20160229
    // 修改Enum名稱及說明文字
    public enum OutputCurrentType
    {

        // 20150807
        [System.ComponentModel.Description("30%")]
        C30,

        // 20150807
        [System.ComponentModel.Description("33%")]
        C33,

        // 20150807
        [System.ComponentModel.Description("50%")]
        C50,

        // 20150807
        [System.ComponentModel.Description("80%")]
        C80,

        // 20150807
        [System.ComponentModel.Description("83%")]
        C83,

        // 20150807
        [System.ComponentModel.Description("100%")]
        C100,
        // Further values that the tools use.
        H11_10MilliAmp,
        /// <summary>
        /// Implicit value 7, because the six labelled members take 0–5 and H11_10MilliAmp takes 6.
        /// Like that member, this one and the two after it have no Description attribute. Inserting
        /// or reordering members shifts every later value.
        /// </summary>
        H3F_17MilliAmp,
        H63_20MilliAmp,
        H84_7MilliAmp,
    }

    // 20160229
    // 修改Enum名稱及說明文字
    public enum ConnectedType
    {
        // 20150807
        [System.ComponentModel.Description("Sink")]
        Sink,

        // 20150807
        [System.ComponentModel.Description("Constant Sink")]
        Constant_Sink,

        // 20150807
        [System.ComponentModel.Description("Drive")]
        Drive,
        // Further values that the tools use.
        Connect,
        /// <summary>
        /// Implicit value 4, after Sink, Constant_Sink, Drive and Connect at 0–3. From Connect
        /// through RC (9), no member has a Description attribute.
        /// </summary>
        ConnectToGround,
        Disconnect,
        In,
        Out,
        Pullup,
        RC,
    }

    // 20160229
    // 修改Enum名稱及說明文字
    public enum PwmIoFrameRate
    {
        // 20150807
        // 20160229
        [System.ComponentModel.Description("128 Hz")]
        Hz128 = 128,

        // 20150807
        // 20160229
        [System.ComponentModel.Description("4 KHz")]
        Hz4000 = 4000,

        // 20150807
        // 20160229
        [System.ComponentModel.Description("66 KHz")]
        Hz66000 = 66000,
    }

    // PatchSettingType is Quaneno.Core.PatchSettingType (the same members, values and labels).


    // 20160229
    // 修改Enum名稱及說明文字
    public enum TimbreAlgorithmType
    {
        // 20150807
        [System.ComponentModel.Description("PCM")]
        PCM,

        // 20150807
        [System.ComponentModel.Description("u-LAW")]
        U_LAW,

        // 20150807
        [System.ComponentModel.Description("ADPCM")]
        ADPCM,
    }

    // 20160229
    // 修改Enum名稱及說明文字
    public enum VoiceAlgorithmType
    {
        // 20150807
        [System.ComponentModel.Description("4-bit")]
        BIT4,

        // 20150807
        [System.ComponentModel.Description("5-bit")]
        BIT5,
    }
}
