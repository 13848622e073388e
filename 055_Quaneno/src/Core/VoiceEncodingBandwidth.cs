/*
 * Voice encoding bandwidths as integers. The K members hold the number in their names, from 4000
 * to 16000, and most later names are further spellings of those values. A second run from 16001 to
 * 16068 holds BW_, Band, Bandwidth_ and Bw names that equal no K member, so (int)Band4400Hz is
 * 16021 while (int)Hz4400 is 4400.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum VoiceEncodingBandwidth
    {
        /// <summary>
        /// No member holds 0, so default(VoiceEncodingBandwidth) is unnamed and is not UNKNOWN.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// Each K value equals the number in its name, and its text is that number divided by 1000
        /// to one decimal place: K4400 is 4400 and shows "4.4". Values step by 400 up to K8000,
        /// then by 2000 up to K16000.
        /// </summary>
        [Description("4.0")]
        K4000 = 4000,
        [Description("4.4")]
        K4400 = 4400,
        [Description("4.8")]
        K4800 = 4800,
        [Description("5.2")]
        K5200 = 5200,
        [Description("5.6")]
        K5600 = 5600,
        [Description("6.0")]
        K6000 = 6000,
        [Description("6.4")]
        K6400 = 6400,
        [Description("6.8")]
        K6800 = 6800,
        [Description("7.2")]
        K7200 = 7200,
        [Description("7.6")]
        K7600 = 7600,
        [Description("8.0")]
        K8000 = 8000,
        [Description("10.0")]
        K10000 = 10000,
        [Description("12.0")]
        K12000 = 12000,
        [Description("14.0")]
        K14000 = 14000,
        [Description("16.0")]
        K16000 = 16000,

        // Names the tools use: one that respells or restates a member above shares its value.
        B10000 = K10000,
        B10KHz = K10000,
        B12000 = K12000,
        B12KHz = K12000,
        B14000 = K14000,
        B14KHz = K14000,
        B16000 = K16000,
        B16KHz = K16000,
        B4000 = K4000,
        B4400 = K4400,
        B4800 = K4800,
        B4KHz = K4000,
        B4dot4KHz = K4400,
        B4dot8KHz = K4800,
        B5200 = K5200,
        B5600 = K5600,
        B5dot2KHz = K5200,
        B5dot6KHz = K5600,
        B6000 = K6000,
        B6400 = K6400,
        B6800 = K6800,
        B6KHz = K6000,
        B6dot4KHz = K6400,
        B6dot8KHz = K6800,
        B7200 = K7200,
        B7600 = K7600,
        B7dot2KHz = K7200,
        B7dot6KHz = K7600,
        B8000 = K8000,
        B8KHz = K8000,
        /// <summary>
        /// BB4000 starts the separate run at 16001, one above K16000, so no name in this run can
        /// equal a K value. BB4000 is not 4000.
        /// </summary>
        [Description("BB4000")]
        BB4000 = 16001,
        [Description("BW4000")]
        BW4000 = 16002,
        [Description("BW_10000")]
        BW_10000 = 16003,
        [Description("BW_12000")]
        BW_12000 = 16004,
        [Description("BW_14000")]
        BW_14000 = 16005,
        [Description("BW_16000")]
        BW_16000 = 16006,
        /// <summary>
        /// BW_4000 shares BW4000's 16002, not K4000's 4000. Every other BW_ name holds its own
        /// value from 16003 upward.
        /// </summary>
        BW_4000 = BW4000,
        [Description("BW_4400")]
        BW_4400 = 16007,
        [Description("BW_4800")]
        BW_4800 = 16008,
        [Description("BW_5200")]
        BW_5200 = 16009,
        [Description("BW_5600")]
        BW_5600 = 16010,
        [Description("BW_6000")]
        BW_6000 = 16011,
        [Description("BW_6400")]
        BW_6400 = 16012,
        [Description("BW_6800")]
        BW_6800 = 16013,
        [Description("BW_7200")]
        BW_7200 = 16014,
        [Description("BW_7600")]
        BW_7600 = 16015,
        [Description("BW_8000")]
        BW_8000 = 16016,
        [Description("Band10kHz")]
        Band10kHz = 16017,
        [Description("Band12kHz")]
        Band12kHz = 16018,
        [Description("Band14kHz")]
        Band14kHz = 16019,
        [Description("Band16kHz")]
        Band16kHz = 16020,
        [Description("Band4400Hz")]
        Band4400Hz = 16021,
        [Description("Band4800Hz")]
        Band4800Hz = 16022,
        /// <summary>
        /// Band4kHz is 16023, while B4KHz is 4000, so comparing Band4kHz with K4000 is false.
        /// </summary>
        [Description("Band4kHz")]
        Band4kHz = 16023,
        [Description("Band5200Hz")]
        Band5200Hz = 16024,
        [Description("Band5600Hz")]
        Band5600Hz = 16025,
        [Description("Band6400Hz")]
        Band6400Hz = 16026,
        [Description("Band6800Hz")]
        Band6800Hz = 16027,
        [Description("Band6kHz")]
        Band6kHz = 16028,
        [Description("Band7200Hz")]
        Band7200Hz = 16029,
        [Description("Band7600Hz")]
        Band7600Hz = 16030,
        [Description("Band8kHz")]
        Band8kHz = 16031,
        [Description("Bandwidth4K")]
        Bandwidth4K = 16032,
        [Description("Bandwidth_10000")]
        Bandwidth_10000 = 16033,
        [Description("Bandwidth_12000")]
        Bandwidth_12000 = 16034,
        [Description("Bandwidth_14000")]
        Bandwidth_14000 = 16035,
        [Description("Bandwidth_16000")]
        Bandwidth_16000 = 16036,
        [Description("Bandwidth_4000")]
        Bandwidth_4000 = 16037,
        [Description("Bandwidth_4400")]
        Bandwidth_4400 = 16038,
        [Description("Bandwidth_4800")]
        Bandwidth_4800 = 16039,
        [Description("Bandwidth_4KHz")]
        Bandwidth_4KHz = 16040,
        /// <summary>
        /// Bandwidth_4kHz shares 16040 with Bandwidth_4KHz; the two names differ only in the case
        /// of one letter.
        /// </summary>
        Bandwidth_4kHz = Bandwidth_4KHz,
        [Description("Bandwidth_5200")]
        Bandwidth_5200 = 16041,
        [Description("Bandwidth_5600")]
        Bandwidth_5600 = 16042,
        [Description("Bandwidth_6000")]
        Bandwidth_6000 = 16043,
        [Description("Bandwidth_6400")]
        Bandwidth_6400 = 16044,
        [Description("Bandwidth_6800")]
        Bandwidth_6800 = 16045,
        [Description("Bandwidth_7200")]
        Bandwidth_7200 = 16046,
        [Description("Bandwidth_7600")]
        Bandwidth_7600 = 16047,
        [Description("Bandwidth_8000")]
        Bandwidth_8000 = 16048,
        [Description("Bw10000Hz")]
        Bw10000Hz = 16049,
        [Description("Bw12000Hz")]
        Bw12000Hz = 16050,
        [Description("Bw14000Hz")]
        Bw14000Hz = 16051,
        [Description("Bw16000Hz")]
        Bw16000Hz = 16052,
        [Description("Bw4000Hz")]
        Bw4000Hz = 16053,
        [Description("Bw4400Hz")]
        Bw4400Hz = 16054,
        [Description("Bw4800Hz")]
        Bw4800Hz = 16055,
        [Description("Bw5200Hz")]
        Bw5200Hz = 16056,
        [Description("Bw5600Hz")]
        Bw5600Hz = 16057,
        [Description("Bw6000Hz")]
        Bw6000Hz = 16058,
        [Description("Bw6400Hz")]
        Bw6400Hz = 16059,
        [Description("Bw6800Hz")]
        Bw6800Hz = 16060,
        [Description("Bw7200Hz")]
        Bw7200Hz = 16061,
        [Description("Bw7600Hz")]
        Bw7600Hz = 16062,
        [Description("Bw8000Hz")]
        Bw8000Hz = 16063,
        /// <summary>
        /// CONVERT_BANDWIDTH_ names exist only for 4000, 10000, 12000 and 14000, and each shares
        /// the matching K value.
        /// </summary>
        CONVERT_BANDWIDTH_10000 = K10000,
        CONVERT_BANDWIDTH_12000 = K12000,
        CONVERT_BANDWIDTH_14000 = K14000,
        CONVERT_BANDWIDTH_4000 = K4000,
        E4000 = K4000,
        Hz10000 = K10000,
        Hz12000 = K12000,
        Hz14000 = K14000,
        Hz16000 = K16000,
        Hz4000 = K4000,
        Hz4400 = K4400,
        Hz4800 = K4800,
        Hz5200 = K5200,
        Hz5600 = K5600,
        Hz6000 = K6000,
        Hz6400 = K6400,
        Hz6800 = K6800,
        Hz7200 = K7200,
        Hz7600 = K7600,
        Hz8000 = K8000,
        /// <summary>
        /// Invalid (16064), NA (16065), Undefined (16066) and Unset (16067) are ordinary values,
        /// not -1. Only Unknown shares UNKNOWN's -1.
        /// </summary>
        [Description("Invalid")]
        Invalid = 16064,
        Khz4 = K4000,
        Kilo10000 = K10000,
        Kilo12000 = K12000,
        Kilo14000 = K14000,
        Kilo16000 = K16000,
        Kilo4000 = K4000,
        Kilo4400 = K4400,
        Kilo4800 = K4800,
        Kilo5200 = K5200,
        Kilo5600 = K5600,
        Kilo6000 = K6000,
        Kilo6400 = K6400,
        Kilo6800 = K6800,
        Kilo7200 = K7200,
        Kilo7600 = K7600,
        Kilo8000 = K8000,
        [Description("NA")]
        NA = 16065,
        [Description("Undefined")]
        Undefined = 16066,
        Unknown = UNKNOWN,
        [Description("Unset")]
        Unset = 16067,
        VB10K = K10000,
        VB12K = K12000,
        VB14K = K14000,
        VB16K = K16000,
        VB4K = K4000,
        VB4_4K = K4400,
        VB4_8K = K4800,
        VB5_2K = K5200,
        VB5_6K = K5600,
        VB6K = K6000,
        VB6_4K = K6400,
        VB6_8K = K6800,
        VB7_2K = K7200,
        VB7_6K = K7600,
        VB8K = K8000,
        VoiceRateCoding_10 = K10000,
        VoiceRateCoding_12 = K12000,
        VoiceRateCoding_14 = K14000,
        VoiceRateCoding_16 = K16000,
        VoiceRateCoding_4 = K4000,
        VoiceRateCoding_4_4 = K4400,
        VoiceRateCoding_4_8 = K4800,
        VoiceRateCoding_5_2 = K5200,
        VoiceRateCoding_5_6 = K5600,
        VoiceRateCoding_6 = K6000,
        VoiceRateCoding_6_4 = K6400,
        VoiceRateCoding_6_8 = K6800,
        VoiceRateCoding_7_2 = K7200,
        VoiceRateCoding_7_6 = K7600,
        VoiceRateCoding_8 = K8000,
        /// <summary>
        /// Y9187 at 16068 ends the separate run and is the highest value in the type.
        /// </summary>
        [Description("Y9187")]
        Y9187 = 16068,
        _10000 = K10000,
        _12000 = K12000,
        _14000 = K14000,
        _16000 = K16000,
        _4000 = K4000,
        _4400 = K4400,
        _4800 = K4800,
        _5200 = K5200,
        _5600 = K5600,
        _6000 = K6000,
        _6400 = K6400,
        _6800 = K6800,
        _7200 = K7200,
        _7600 = K7600,
        _8000 = K8000,
        /// <summary>
        /// b4000 shares 4000 with K4000 and differs from B4000 only by letter case.
        /// </summary>
        b4000 = K4000
    }
}
