/*
 * Voice encoding algorithms as integers with display text. UNKNOWN is -1, the base algorithms run
 * from 1 to 11 by implicit numbering, and the tool names follow from 12 to 226, many of them
 * sharing an earlier value. These numbers differ from VoiceEncodingFactor, where PCM is 13 and
 * ADPCM4 is 22 against 6 and 1 here, so an integer cast from one type to the other changes the
 * meaning.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum VoiceEncodingAlgorithm
    {
        /// <summary>
        /// Enum.GetValues sorts by unsigned magnitude, so UNKNOWN (-1) comes after every positive
        /// value. It also returns a shared value once for each name that holds it.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// ADPCM4 = 1 sets the start, and the next ten members count up implicitly: ADPCM5 2,
        /// Subband 3, CELP 4, M_LAW 5, PCM 6, DPCM 7, Subband2 8, PCM8 9, ADM4 10, ADM5 11.
        /// Inserting a member among them shifts every later value. No member holds 0, so
        /// default(VoiceEncodingAlgorithm) is unnamed rather than UNKNOWN.
        /// </summary>
        [Description("ADPCM4")]
        ADPCM4 = 1,
        [Description("ADPCM5")]
        ADPCM5,
        [Description("SBC-1")]
        Subband,
        [Description("CELP")]
        CELP,
        [Description("μ-LAW")]
        M_LAW,
        [Description("PCM")]
        PCM,
        /// <summary>
        /// DPCM shows "ADPCM" and holds 7, while ADPCM4 (1) and ADPCM5 (2) show names of their own.
        /// ADPCM, AdPcm and Adpcm below are further names for 7. .NET does not fix which of these
        /// names Enum.ToString returns for 7, so values should be compared rather than names.
        /// </summary>
        [Description("ADPCM")]
        DPCM,
        [Description("SBC-2")]
        Subband2,
        [Description("PCM8")]
        PCM8,
        [Description("ADM4")]
        ADM4,
        [Description("ADM5")]
        ADM5,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("ADM_2_10k")]
        ADM_2_10k = 12,
        [Description("ADM_2_20k")]
        ADM_2_20k = 13,
        /// <summary>
        /// ADPCM carries no Description of its own, so the text "ADPCM" is found only on DPCM's
        /// field. Enum.Parse("ADPCM") still yields 7.
        /// </summary>
        ADPCM = DPCM,
        [Description("ADPCM1")]
        ADPCM1 = 14,
        [Description("ADPCM2")]
        ADPCM2 = 15,
        [Description("ADPCM4LineOut")]
        ADPCM4LineOut = 16,
        [Description("ADPCM5LineOut")]
        ADPCM5LineOut = 17,
        [Description("ADPCM6")]
        ADPCM6 = 18,
        [Description("ADPCM_11")]
        ADPCM_11 = 19,
        [Description("ADPCM_11025")]
        ADPCM_11025 = 20,
        [Description("ADPCM_12K")]
        ADPCM_12K = 21,
        [Description("ADPCM_16K")]
        ADPCM_16K = 22,
        ADPCM_2 = ADPCM2,
        [Description("ADPCM_2bit")]
        ADPCM_2bit = 23,
        [Description("ADPCM_2bit_Sub_6db")]
        ADPCM_2bit_Sub_6db = 24,
        [Description("ADPCM_32")]
        ADPCM_32 = 25,
        [Description("ADPCM_3bit")]
        ADPCM_3bit = 26,
        /// <summary>
        /// ADPCM_4 and Adpcm4 share ADPCM4's 1, but ADPCM_4bit and its alias Adpcm_4Bit are 27. The
        /// spellings "4" and "4bit" therefore lead to different values.
        /// </summary>
        ADPCM_4 = ADPCM4,
        [Description("ADPCM_4bit")]
        ADPCM_4bit = 27,
        [Description("ADPCM_4bit_2Ch")]
        ADPCM_4bit_2Ch = 28,
        [Description("ADPCM_4bit_Clk_3M")]
        ADPCM_4bit_Clk_3M = 29,
        [Description("ADPCM_4bit_Clk_3M_2Ch")]
        ADPCM_4bit_Clk_3M_2Ch = 30,
        [Description("ADPCM_5bit")]
        ADPCM_5bit = 31,
        [Description("ADPCM_6bit")]
        ADPCM_6bit = 32,
        [Description("ADPCM_6bit_2Ch")]
        ADPCM_6bit_2Ch = 33,
        [Description("ADPCM_6bit_Clk_3M")]
        ADPCM_6bit_Clk_3M = 34,
        [Description("ADPCM_8K")]
        ADPCM_8K = 35,
        [Description("ADPCM_Algo")]
        ADPCM_Algo = 36,
        [Description("ADPCM_NXP4Bit")]
        ADPCM_NXP4Bit = 37,
        [Description("ADPCM_NXP5Bit")]
        ADPCM_NXP5Bit = 38,
        [Description("ADPCM_NXP_4096")]
        ADPCM_NXP_4096 = 39,
        [Description("ADPCM_NXP_4096_8")]
        ADPCM_NXP_4096_8 = 40,
        [Description("ADPCM_S48")]
        ADPCM_S48 = 41,
        [Description("ADPCM_S48_WithoutNoiseCancel")]
        ADPCM_S48_WithoutNoiseCancel = 42,
        [Description("AMPC")]
        AMPC = 43,
        [Description("APCM")]
        APCM = 44,
        [Description("AQB")]
        AQB = 45,
        [Description("AUD")]
        AUD = 46,
        [Description("A_Law")]
        A_Law = 47,
        AdPcm = DPCM,
        [Description("AdPcmExt")]
        AdPcmExt = 48,
        [Description("AdPcmExt12K")]
        AdPcmExt12K = 49,
        Adpcm = DPCM,
        Adpcm4 = ADPCM4,
        Adpcm5 = ADPCM5,
        /// <summary>
        /// Adpcm5Bit shares ADPCM_5bit's 31, while Adpcm5 shares ADPCM5's 2. The two names differ
        /// only by the Bit suffix.
        /// </summary>
        Adpcm5Bit = ADPCM_5bit,
        [Description("AdpcmForBoth")]
        AdpcmForBoth = 50,
        [Description("AdpcmImaAlaw")]
        AdpcmImaAlaw = 51,
        [Description("AdpcmImaPcm16Khz4")]
        AdpcmImaPcm16Khz4 = 52,
        [Description("AdpcmImaPcm16Khz8")]
        AdpcmImaPcm16Khz8 = 53,
        [Description("AdpcmImaQuanenoNX1")]
        AdpcmImaQuanenoNX1 = 54,
        [Description("AdpcmImaUlaw")]
        AdpcmImaUlaw = 55,
        [Description("AdpcmVolume")]
        AdpcmVolume = 56,
        Adpcm_4Bit = ADPCM_4bit,
        [Description("Algo_1")]
        Algo_1 = 57,
        [Description("Algo_2")]
        Algo_2 = 58,
        [Description("Algo_3")]
        Algo_3 = 59,
        [Description("Algo_C")]
        Algo_C = 60,
        [Description("Algo_D")]
        Algo_D = 61,
        [Description("BPMFNoRule")]
        BPMFNoRule = 62,
        [Description("BV1")]
        BV1 = 63,
        [Description("CELP_6")]
        CELP_6 = 64,
        [Description("CELP_NXP_4096")]
        CELP_NXP_4096 = 65,
        /// <summary>
        /// Celp shares CELP's 4, but CelpZ (66), CELP_6 (64) and Celp_NXP (68) hold their own
        /// values. VoiceEncodingFactor also has a CelpZ, which there shares ADPCM5's 23.
        /// </summary>
        Celp = CELP,
        [Description("CelpZ")]
        CelpZ = 66,
        [Description("Celp_2400_Float")]
        Celp_2400_Float = 67,
        [Description("Celp_NXP")]
        Celp_NXP = 68,
        [Description("Celpz2k")]
        Celpz2k = 69,
        [Description("Celpz2k2")]
        Celpz2k2 = 70,
        [Description("Cluster_ADPCM")]
        Cluster_ADPCM = 71,
        [Description("CvsdStandard")]
        CvsdStandard = 72,
        [Description("DELTA_4bit")]
        DELTA_4bit = 73,
        [Description("DELTA_5bit")]
        DELTA_5bit = 74,
        [Description("DPCM_24KHz")]
        DPCM_24KHz = 75,
        [Description("Delta_Q8")]
        Delta_Q8 = 76,
        [Description("Direct")]
        Direct = 77,
        [Description("Dm4")]
        Dm4 = 78,
        [Description("Dm5")]
        Dm5 = 79,
        [Description("EM")]
        EM = 80,
        [Description("Float_ADPCM")]
        Float_ADPCM = 81,
        [Description("Float_ADPCM_LPFree")]
        Float_ADPCM_LPFree = 82,
        [Description("ForSubband")]
        ForSubband = 83,
        [Description("ForSubbandW")]
        ForSubbandW = 84,
        [Description("G7221")]
        G7221 = 85,
        [Description("G7231")]
        G7231 = 86,
        [Description("HDPCM")]
        HDPCM = 87,
        [Description("Helix")]
        Helix = 88,
        [Description("HuffmanCode")]
        HuffmanCode = 89,
        [Description("IBM2")]
        IBM2 = 90,
        [Description("IMA")]
        IMA = 91,
        [Description("IMAADPCM")]
        IMAADPCM = 92,
        /// <summary>
        /// IMA_ADPCM shares IMAADPCM's 92, while IMA (91), Ima4ADPCM (93) and Imax4ADPCM (94) are
        /// separate values.
        /// </summary>
        IMA_ADPCM = IMAADPCM,
        [Description("Ima4ADPCM")]
        Ima4ADPCM = 93,
        [Description("Imax4ADPCM")]
        Imax4ADPCM = 94,
        [Description("Invalid")]
        Invalid = 95,
        [Description("IpLfsr17")]
        IpLfsr17 = 96,
        [Description("LINEAR_PCM_8")]
        LINEAR_PCM_8 = 97,
        [Description("LPC12")]
        LPC12 = 98,
        [Description("LinearPCM")]
        LinearPCM = 99,
        [Description("Lssc4")]
        Lssc4 = 100,
        /// <summary>
        /// MLAW shares M_LAW's 5, whose text is "μ-LAW". The other law names here hold their own
        /// values: MLaw8Bit 101, MU_LAW_16BIT 105, MU_LAW_8BIT 106, MuLaw 109, MuLawPCM 110, ULaw
        /// 204 and uLaw_PCM 223.
        /// </summary>
        MLAW = M_LAW,
        [Description("MLaw8Bit")]
        MLaw8Bit = 101,
        [Description("MSADPCM")]
        MSADPCM = 102,
        [Description("MTPSBCSC")]
        MTPSBCSC = 103,
        [Description("MTPSBCSF")]
        MTPSBCSF = 104,
        [Description("MU_LAW_16BIT")]
        MU_LAW_16BIT = 105,
        [Description("MU_LAW_8BIT")]
        MU_LAW_8BIT = 106,
        [Description("MitelCVSD")]
        MitelCVSD = 107,
        [Description("Motor")]
        Motor = 108,
        [Description("MuLaw")]
        MuLaw = 109,
        [Description("MuLawPCM")]
        MuLawPCM = 110,
        [Description("NA")]
        NA = 111,
        [Description("NL_200000Hz")]
        NL_200000Hz = 112,
        [Description("NP16linear")]
        NP16linear = 113,
        [Description("NP32reserved")]
        NP32reserved = 114,
        [Description("NPServo")]
        NPServo = 115,
        [Description("NPVLQAT")]
        NPVLQAT = 116,
        [Description("NX1AddAuxiliaryBit")]
        NX1AddAuxiliaryBit = 117,
        [Description("NX1Subband")]
        NX1Subband = 118,
        /// <summary>
        /// NX1_1BitDeltaNsEnhance is 119 here and 474 in VoiceEncodingFactor, so the same name
        /// carries a different number in each type.
        /// </summary>
        [Description("NX1_1BitDeltaNsEnhance")]
        NX1_1BitDeltaNsEnhance = 119,
        [Description("NX1_ADPCM")]
        NX1_ADPCM = 120,
        [Description("NX1_HH_Noise")]
        NX1_HH_Noise = 121,
        [Description("NX1_HH_PCM")]
        NX1_HH_PCM = 122,
        [Description("NX1_Huffman")]
        NX1_Huffman = 123,
        [Description("NX1_None")]
        NX1_None = 124,
        [Description("NX1_PCM")]
        NX1_PCM = 125,
        [Description("NX1_QA_PCM")]
        NX1_QA_PCM = 126,
        [Description("NX_BEST")]
        NX_BEST = 127,
        [Description("NY")]
        NY = 128,
        [Description("NY2_NAC_1024")]
        NY2_NAC_1024 = 129,
        [Description("NY2_NAC_U3")]
        NY2_NAC_U3 = 130,
        [Description("NY4_EOP")]
        NY4_EOP = 131,
        [Description("NY6_6Bit")]
        NY6_6Bit = 132,
        [Description("Nominal")]
        Nominal = 133,
        [Description("None")]
        None = 134,
        [Description("NovatecNX14")]
        NovatecNX14 = 135,
        [Description("Null")]
        Null = 136,
        [Description("NyLm")]
        NyLm = 137,
        [Description("NyLmExt")]
        NyLmExt = 138,
        [Description("OKI2Bits")]
        OKI2Bits = 139,
        [Description("OKI2BitsADPCM")]
        OKI2BitsADPCM = 140,
        [Description("OKI3Bits")]
        OKI3Bits = 141,
        [Description("OKI3BitsADPCM")]
        OKI3BitsADPCM = 142,
        [Description("OKI4BitsCommercial")]
        OKI4BitsCommercial = 143,
        [Description("OKI4BitsLZ78")]
        OKI4BitsLZ78 = 144,
        [Description("OKI4BitsLowest")]
        OKI4BitsLowest = 145,
        [Description("OKI4BitsMulti")]
        OKI4BitsMulti = 146,
        [Description("Optimal8Bit")]
        Optimal8Bit = 147,
        [Description("Optimal8Bit3LvLc")]
        Optimal8Bit3LvLc = 148,
        /// <summary>
        /// PCM16 (149) and its alias PCM_16 are apart from PCM (6), PCM8 (9), Pcm16Bit (164) and
        /// RawPcm16 (178).
        /// </summary>
        [Description("PCM16")]
        PCM16 = 149,
        [Description("PCM4")]
        PCM4 = 150,
        [Description("PCM5")]
        PCM5 = 151,
        [Description("PCMV")]
        PCMV = 152,
        PCM_16 = PCM16,
        [Description("PCM_U16")]
        PCM_U16 = 153,
        [Description("PCM_U8")]
        PCM_U8 = 154,
        [Description("PSR")]
        PSR = 155,
        [Description("Pass1")]
        Pass1 = 156,
        [Description("Pass10")]
        Pass10 = 157,
        [Description("Pass11")]
        Pass11 = 158,
        [Description("Pass2")]
        Pass2 = 159,
        [Description("Pass3")]
        Pass3 = 160,
        [Description("Pass4")]
        Pass4 = 161,
        [Description("Pass6")]
        Pass6 = 162,
        [Description("Pass8")]
        Pass8 = 163,
        Pcm = PCM,
        [Description("Pcm16Bit")]
        Pcm16Bit = 164,
        [Description("QIO1")]
        QIO1 = 165,
        [Description("QIO1SP")]
        QIO1SP = 166,
        [Description("Quaneno1")]
        Quaneno1 = 167,
        [Description("Quaneno2")]
        Quaneno2 = 168,
        [Description("QuanenoAdaptivePulseCodeModulation")]
        QuanenoAdaptivePulseCodeModulation = 169,
        [Description("QuanenoAdaptivePulseCodeModulation_2")]
        QuanenoAdaptivePulseCodeModulation_2 = 170,
        [Description("QuanenoCelp1450")]
        QuanenoCelp1450 = 171,
        [Description("QuanenoSubbandCoder_2_SBC2")]
        QuanenoSubbandCoder_2_SBC2 = 172,
        [Description("QuanenoSubbandCoder_MS")]
        QuanenoSubbandCoder_MS = 173,
        [Description("QuanenoSubbandCoder_MS2")]
        QuanenoSubbandCoder_MS2 = 174,
        [Description("QuanenoSubbandCoder_SBC")]
        QuanenoSubbandCoder_SBC = 175,
        [Description("Quaneno_7")]
        Quaneno_7 = 176,
        [Description("Quantization4")]
        Quantization4 = 177,
        [Description("RawPcm16")]
        RawPcm16 = 178,
        [Description("SA6_7")]
        SA6_7 = 179,
        [Description("SAKI_Mix")]
        SAKI_Mix = 180,
        /// <summary>
        /// SBC shows "SBC" and holds 181. SBC1 and SUB_BAND share Subband's 3, shown as "SBC-1",
        /// and SBC2 and SUB_BAND_2 share Subband2's 8, while Subband1 is 184. SBC1, SBC and
        /// Subband1 are therefore three distinct values.
        /// </summary>
        [Description("SBC")]
        SBC = 181,
        SBC1 = Subband,
        SBC2 = Subband2,
        SUB_BAND = Subband,
        SUB_BAND_2 = Subband2,
        [Description("SVA")]
        SVA = 182,
        [Description("SubBand8")]
        SubBand8 = 183,
        [Description("Subband1")]
        Subband1 = 184,
        [Description("SubbandBassBoost")]
        SubbandBassBoost = 185,
        [Description("SubbandFallback")]
        SubbandFallback = 186,
        [Description("SubbandHexWavelet")]
        SubbandHexWavelet = 187,
        [Description("SubbandHighPass")]
        SubbandHighPass = 188,
        [Description("SubbandHighband")]
        SubbandHighband = 189,
        [Description("SubbandHybrid")]
        SubbandHybrid = 190,
        [Description("SubbandLossless")]
        SubbandLossless = 191,
        [Description("SubbandLowPass")]
        SubbandLowPass = 192,
        [Description("SubbandOctWavelet")]
        SubbandOctWavelet = 193,
        [Description("SubbandPcm")]
        SubbandPcm = 194,
        [Description("SubbandWavelet")]
        SubbandWavelet = 195,
        [Description("Subband_Float")]
        Subband_Float = 196,
        [Description("Subband_Float2")]
        Subband_Float2 = 197,
        [Description("Subband_H")]
        Subband_H = 198,
        [Description("Subband_L")]
        Subband_L = 199,
        [Description("Subband_M")]
        Subband_M = 200,
        [Description("Subband_NXP")]
        Subband_NXP = 201,
        [Description("Subband_NXP_4096")]
        Subband_NXP_4096 = 202,
        [Description("Subband_VL")]
        Subband_VL = 203,
        [Description("ULaw")]
        ULaw = 204,
        /// <summary>
        /// Unknown shares UNKNOWN's -1, whereas Invalid (95), NA (111), None (134) and Null (136)
        /// are ordinary values that a test against UNKNOWN does not match.
        /// </summary>
        Unknown = UNKNOWN,
        [Description("VEA_8BitADPCM4")]
        VEA_8BitADPCM4 = 205,
        [Description("VEA_8BitULAW")]
        VEA_8BitULAW = 206,
        [Description("VEA_8BitULAWADPCM4")]
        VEA_8BitULAWADPCM4 = 207,
        [Description("VEA_8bit")]
        VEA_8bit = 208,
        [Description("VEA_BYPASS")]
        VEA_BYPASS = 209,
        [Description("VEA_SA8")]
        VEA_SA8 = 210,
        [Description("VEA_SA8E")]
        VEA_SA8E = 211,
        [Description("VEA_Subband8")]
        VEA_Subband8 = 212,
        [Description("VEA_SubbandEN")]
        VEA_SubbandEN = 213,
        [Description("WAVPCM")]
        WAVPCM = 214,
        [Description("WFDash")]
        WFDash = 215,
        [Description("WFDashSP")]
        WFDashSP = 216,
        [Description("Word")]
        Word = 217,
        [Description("YAMAHAADPCM")]
        YAMAHAADPCM = 218,
        [Description("YM_2151Hz")]
        YM_2151Hz = 219,
        [Description("ZX_ADPCM_Pminus")]
        ZX_ADPCM_Pminus = 220,
        [Description("ZX_ADPCM_Pplus")]
        ZX_ADPCM_Pplus = 221,
        [Description("ZeroCross_ADPCM")]
        ZeroCross_ADPCM = 222,
        /// <summary>
        /// uLAW and uLaw share ULaw's 204. C# tells the three names apart only by letter case, and
        /// all of them convert to the same integer.
        /// </summary>
        uLAW = ULaw,
        uLaw = ULaw,
        [Description("uLaw_PCM")]
        uLaw_PCM = 223,
        /// <summary>
        /// PseudoAdm4 (224), CompFixed (225) and Alp (226) end the list. 226 is the highest value,
        /// and any larger integer cast to this type has no name.
        /// </summary>
        [Description("PseudoAdm4")]
        PseudoAdm4 = 224,
        [Description("CompFixed")]
        CompFixed = 225,
        [Description("Alp")]
        Alp = 226
    }
}
