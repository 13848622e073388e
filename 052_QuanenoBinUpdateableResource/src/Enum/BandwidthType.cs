namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum BandwidthType
    {
        /// <summary>
        /// Each value equals the bitrate in bits per second; the description gives it in kbps, for
        /// example 4400 shows as "4.4".
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// 4.0 Kbps
        /// </summary>
        [Description("4.0")]
        K4000 = 4000,
        /// <summary>
        /// 4.4 Kbps
        /// </summary>
        [Description("4.4")]
        K4400 = 4400,
        /// <summary>
        /// 4.8 Kbps
        /// </summary>
        [Description("4.8")]
        K4800 = 4800,
        /// <summary>
        /// 5.2 Kbps
        /// </summary>
        [Description("5.2")]
        K5200 = 5200,
        /// <summary>
        /// 5.6 Kbps
        /// </summary>
        [Description("5.6")]
        K5600 = 5600,
        /// <summary>
        /// 6.0 Kbps
        /// </summary>
        [Description("6.0")]
        K6000 = 6000,
        /// <summary>
        /// 6.4 Kbps
        /// </summary>
        [Description("6.4")]
        K6400 = 6400,
        /// <summary>
        /// 6.8 Kbps
        /// </summary>
        [Description("6.8")]
        K6800 = 6800,
        /// <summary>
        /// 7.2 Kbps
        /// </summary>
        [Description("7.2")]
        K7200 = 7200,
        /// <summary>
        /// 7.6 Kbps
        /// </summary>
        [Description("7.6")]
        K7600 = 7600,
        /// <summary>
        /// 8.0 Kbps
        /// </summary>
        [Description("8.0")]
        K8000 = 8000,
        /// <summary>
        /// 10 Kbps
        /// </summary>
        [Description("10.0")]
        K10000 = 10000,
        /// <summary>
        /// 12 Kbps
        /// </summary>
        [Description("12.0")]
        K12000 = 12000,
        /// <summary>
        /// 14 Kbps
        /// </summary>
        [Description("14.0")]
        K14000 = 14000,
        /// <summary>
        /// 16 Kbps
        /// </summary>
        [Description("16.0")]
        K16000 = 16000
    }
}
