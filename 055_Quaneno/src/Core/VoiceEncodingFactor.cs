/*
 * Voice encoding factors as integers with display text. UNKNOWN is -1, F1 to F12 hold their own
 * numbers 1 to 12, and F13 to F16 sit at 18 to 21. The factors labelled -2 to 0 sit at 24 to 26,
 * and five codec names fill the gaps between. Tool names from 27 to 798 either hold their own
 * value or share one above, so many names convert to the same integer, and names that read alike
 * can differ.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum VoiceEncodingFactor
    {
        /// <summary>
        /// No member holds 0, so default(VoiceEncodingFactor) has no name, and Enum.IsDefined on 0
        /// is false. A field left unset is neither UNKNOWN nor F1. Enum.GetValues sorts by unsigned
        /// magnitude, so -1 comes after every positive value, and shared values appear once per
        /// name.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// The factors labelled -2, -1 and 0 hold 24, 25 and 26, above every other F member.
        /// Sorting F members by integer therefore gives F1 to F12, then F13 to F16, then
        /// F2_Negative, F1_Negative and F0 last. The signed factor cannot be read from the cast:
        /// (int)F2_Negative is 24.
        /// </summary>
        [Description("-2 L")]
        F2_Negative = 24,
        [Description("-1")]
        F1_Negative = 25,
        [Description("0")]
        F0 = 26,
        /// <summary>
        /// From F1 up to F12, the integer equals the number in the name: (int)F7 is 7. F1 and F12,
        /// whose texts are "1 L" and "12 H", are the values that Low and High share further down.
        /// </summary>
        [Description("1 L")]
        F1 = 1,
        [Description("2")]
        F2 = 2,
        [Description("3")]
        F3 = 3,
        [Description("4")]
        F4 = 4,
        [Description("5")]
        F5 = 5,
        [Description("6 M")]
        F6 = 6,
        [Description("7")]
        F7 = 7,
        [Description("8")]
        F8 = 8,
        [Description("9")]
        F9 = 9,
        [Description("10")]
        F10 = 10,
        [Description("11")]
        F11 = 11,
        [Description("12 H")]
        F12 = 12,
        /// <summary>
        /// F13 to F16 hold 18 to 21, not 13 to 16, because 13 to 17 belong to PCM through ADPCM6.
        /// So (int)F13 is 18, and (int)F13 - (int)F12 is 6 rather than 1; arithmetic across F12 and
        /// F13 does not step by one.
        /// </summary>
        [Description("13")]
        F13 = 18,
        [Description("14")]
        F14 = 19,
        [Description("15")]
        F15 = 20,
        [Description("16 H")]
        F16 = 21,
        /// <summary>
        /// PCM (13), DPCM (14), PCM8 (15), PCM12 (16) and ADPCM6 (17) fill the range between F12
        /// and F13, and ADPCM4 and ADPCM5 take 22 and 23 after F16. DPCM shows "ADPCM", and the
        /// aliases ADPCM and AdpcmExt_0 share its 14.
        /// </summary>
        [Description("PCM")]
        PCM = 13,
        [Description("ADPCM")]
        DPCM = 14,
        [Description("PCM8")]
        PCM8 = 15,
        [Description("PCM12")]
        PCM12 = 16,
        [Description("ADPCM6")]
        ADPCM6 = 17,
        [Description("ADPCM4")]
        ADPCM4 = 22,
        [Description("ADPCM5")]
        ADPCM5 = 23,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("AD2BIT3Q")]
        AD2BIT3Q = 27,
        ADPCM = DPCM,
        [Description("ADPCM3")]
        ADPCM3 = 28,
        [Description("ADPCM4_High")]
        ADPCM4_High = 29,
        [Description("ADPCM8")]
        ADPCM8 = 30,
        [Description("ADPCM9")]
        ADPCM9 = 31,
        [Description("ADPCM_10K")]
        ADPCM_10K = 32,
        [Description("ADPCM_11K")]
        ADPCM_11K = 33,
        [Description("ADPCM_12K")]
        ADPCM_12K = 34,
        [Description("ADPCM_1K")]
        ADPCM_1K = 35,
        [Description("ADPCM_2K")]
        ADPCM_2K = 36,
        [Description("ADPCM_3K")]
        ADPCM_3K = 37,
        /// <summary>
        /// ADPCM_4 and ADPCM_5 share 22 and 23 with ADPCM4 and ADPCM5. ADPCM_4K (38) and ADPCM_5K
        /// (39), however, are values of their own, so adding the K suffix yields a distinct member
        /// rather than an alias.
        /// </summary>
        ADPCM_4 = ADPCM4,
        [Description("ADPCM_4K")]
        ADPCM_4K = 38,
        ADPCM_5 = ADPCM5,
        [Description("ADPCM_5K")]
        ADPCM_5K = 39,
        [Description("ADPCM_64K")]
        ADPCM_64K = 40,
        [Description("ADPCM_6K")]
        ADPCM_6K = 41,
        [Description("ADPCM_6bit_8kHz")]
        ADPCM_6bit_8kHz = 42,
        [Description("ADPCM_7K")]
        ADPCM_7K = 43,
        [Description("ADPCM_8K")]
        ADPCM_8K = 44,
        [Description("ADPCM_9K")]
        ADPCM_9K = 45,
        [Description("ADPCM_HQU")]
        ADPCM_HQU = 46,
        [Description("ADPCM_Pro")]
        ADPCM_Pro = 47,
        [Description("AG16")]
        AG16 = 48,
        [Description("AG6")]
        AG6 = 49,
        /// <summary>
        /// The AUDIO256BIT names take 50 to 64 one after another. None of them shares a value with
        /// ADPCM4, ADPCM5 or any F member.
        /// </summary>
        [Description("AUDIO256BIT_4BIT")]
        AUDIO256BIT_4BIT = 50,
        [Description("AUDIO256BIT_4BIT_5BIT")]
        AUDIO256BIT_4BIT_5BIT = 51,
        [Description("AUDIO256BIT_4BIT_5BIT_HIGH")]
        AUDIO256BIT_4BIT_5BIT_HIGH = 52,
        [Description("AUDIO256BIT_4BIT_5BIT_HIGH2")]
        AUDIO256BIT_4BIT_5BIT_HIGH2 = 53,
        [Description("AUDIO256BIT_4BIT_5BIT_HIGH3")]
        AUDIO256BIT_4BIT_5BIT_HIGH3 = 54,
        [Description("AUDIO256BIT_4BIT_6BIT")]
        AUDIO256BIT_4BIT_6BIT = 55,
        [Description("AUDIO256BIT_4BIT_LOW")]
        AUDIO256BIT_4BIT_LOW = 56,
        [Description("AUDIO256BIT_5BIT")]
        AUDIO256BIT_5BIT = 57,
        [Description("AUDIO256BIT_5BIT_6BIT")]
        AUDIO256BIT_5BIT_6BIT = 58,
        [Description("AUDIO256BIT_5BIT_6BIT_HIGH")]
        AUDIO256BIT_5BIT_6BIT_HIGH = 59,
        [Description("AUDIO256BIT_5BIT_6BIT_HIGH2")]
        AUDIO256BIT_5BIT_6BIT_HIGH2 = 60,
        [Description("AUDIO256BIT_5BIT_6BIT_HIGH3")]
        AUDIO256BIT_5BIT_6BIT_HIGH3 = 61,
        [Description("AUDIO256BIT_5BIT_LOW")]
        AUDIO256BIT_5BIT_LOW = 62,
        [Description("AUDIO256BIT_MIX")]
        AUDIO256BIT_MIX = 63,
        [Description("AUDIO256BIT_PRIORITY_FIRST")]
        AUDIO256BIT_PRIORITY_FIRST = 64,
        [Description("Adpcm1Bit")]
        Adpcm1Bit = 65,
        [Description("Adpcm2Bit")]
        Adpcm2Bit = 66,
        [Description("Adpcm3Bit")]
        Adpcm3Bit = 67,
        /// <summary>
        /// Adpcm4 and Adpcm5 share 22 and 23, and AdpcmExtG3, AdpcmExtG4 and AdpcmExtG6 share 24,
        /// 25 and 26 with F2_Negative, F1_Negative and F0. AdpcmExt_0 shares DPCM's 14. No member
        /// holds 68 to 71, so casting 70 to this type yields a value whose ToString is "70".
        /// </summary>
        Adpcm4 = ADPCM4,
        Adpcm5 = ADPCM5,
        AdpcmExtG3 = F2_Negative,
        AdpcmExtG4 = F1_Negative,
        AdpcmExtG6 = F0,
        AdpcmExt_0 = DPCM,
        /// <summary>
        /// Anything resumes the run of values at 72.
        /// </summary>
        [Description("Anything")]
        Anything = 72,
        [Description("AsC009")]
        AsC009 = 73,
        [Description("AsD007")]
        AsD007 = 74,
        [Description("AsD010")]
        AsD010 = 75,
        [Description("AsMSM6691")]
        AsMSM6691 = 76,
        [Description("AsMSMC154")]
        AsMSMC154 = 77,
        [Description("AsMSMC154EX")]
        AsMSMC154EX = 78,
        [Description("AsMSMC158")]
        AsMSMC158 = 79,
        [Description("AsMSMC162")]
        AsMSMC162 = 80,
        [Description("AsNY2E010")]
        AsNY2E010 = 81,
        [Description("AsNY2Se")]
        AsNY2Se = 82,
        [Description("AsQT")]
        AsQT = 83,
        [Description("AsQT2")]
        AsQT2 = 84,
        [Description("Auto")]
        Auto = 85,
        [Description("AutoSelect")]
        AutoSelect = 86,
        [Description("B6")]
        B6 = 87,
        [Description("B6Low")]
        B6Low = 88,
        [Description("B7")]
        B7 = 89,
        [Description("BACP")]
        BACP = 90,
        /// <summary>
        /// The Bit names hold their own values and are not F aliases: Bit13 is 94 while F13 is 18.
        /// Bit4 (102) differs from both F4 (4) and FourBit (301), and Bits4 and Bits5 (111, 112)
        /// are separate again from Bit4 and Bit5 (102, 104).
        /// </summary>
        [Description("Bit10")]
        Bit10 = 91,
        [Description("Bit11")]
        Bit11 = 92,
        [Description("Bit12")]
        Bit12 = 93,
        [Description("Bit13")]
        Bit13 = 94,
        [Description("Bit13EncodingFactor_APCMCode13AscendingOrder")]
        Bit13EncodingFactor_APCMCode13AscendingOrder = 95,
        [Description("Bit14")]
        Bit14 = 96,
        [Description("Bit14EncodingFactor_DPCM6th")]
        Bit14EncodingFactor_DPCM6th = 97,
        [Description("Bit15")]
        Bit15 = 98,
        [Description("Bit16")]
        Bit16 = 99,
        [Description("Bit22EncodingFactor_DPCM4th")]
        Bit22EncodingFactor_DPCM4th = 100,
        [Description("Bit23EncodingFactor_DPCM5th")]
        Bit23EncodingFactor_DPCM5th = 101,
        [Description("Bit4")]
        Bit4 = 102,
        [Description("Bit4ADPCM")]
        Bit4ADPCM = 103,
        [Description("Bit5")]
        Bit5 = 104,
        [Description("Bit5ADPCM")]
        Bit5ADPCM = 105,
        [Description("Bit5HighFrequency")]
        Bit5HighFrequency = 106,
        [Description("Bit6")]
        Bit6 = 107,
        [Description("Bit7")]
        Bit7 = 108,
        [Description("Bit8")]
        Bit8 = 109,
        [Description("Bit9")]
        Bit9 = 110,
        [Description("Bits4")]
        Bits4 = 111,
        [Description("Bits5")]
        Bits5 = 112,
        [Description("C")]
        C = 113,
        [Description("C0")]
        C0 = 114,
        [Description("CELP53000")]
        CELP53000 = 115,
        [Description("CVFACTOR_N6B1")]
        CVFACTOR_N6B1 = 116,
        /// <summary>
        /// CelpZ shares ADPCM5's 23, and Celpz2k shares ADPCM4's 22. .NET does not fix which name a
        /// shared value gets, so Enum.ToString on 23 may return CelpZ, ADPCM5, ADPCM_5 or Adpcm5.
        /// VoiceEncodingAlgorithm has its own CelpZ at 66. No member holds 117 or 118.
        /// </summary>
        CelpZ = ADPCM5,
        Celpz2k = ADPCM4,
        [Description("CompatibilityGPT")]
        CompatibilityGPT = 119,
        [Description("Copy")]
        Copy = 120,
        [Description("D")]
        D = 121,
        [Description("DVADPCM_32K")]
        DVADPCM_32K = 122,
        [Description("DVI_128")]
        DVI_128 = 123,
        [Description("DVI_32")]
        DVI_32 = 124,
        [Description("DVI_64")]
        DVI_64 = 125,
        [Description("Dac5Bit")]
        Dac5Bit = 126,
        [Description("Debug")]
        Debug = 127,
        [Description("Default")]
        Default = 128,
        [Description("DefaultValue")]
        DefaultValue = 129,
        /// <summary>
        /// Disabled shares PCM's 13, as NyLmExt_0 does further down. No member holds 130.
        /// </summary>
        Disabled = PCM,
        [Description("E")]
        E = 131,
        /// <summary>
        /// EIGHT, Eight, ELEVEN and Eleven share 8 and 11 with F8 and F11. The other number words
        /// below, in both upper and mixed case, work the same way, so Thirteen is 18 and Sixteen is
        /// 21, not 13 and 16.
        /// </summary>
        EIGHT = F8,
        ELEVEN = F11,
        Eight = F8,
        [Description("Eighth_1st")]
        Eighth_1st = 132,
        Eleven = F11,
        [Description("EncodeFactor4Bit1MIC")]
        EncodeFactor4Bit1MIC = 133,
        [Description("EncodeFactor4Bit2MIC")]
        EncodeFactor4Bit2MIC = 134,
        [Description("EncodeFactor8Bit1MIC")]
        EncodeFactor8Bit1MIC = 135,
        [Description("EncodeRateCommentary")]
        EncodeRateCommentary = 136,
        [Description("EncodeRateCommentaryHigh")]
        EncodeRateCommentaryHigh = 137,
        [Description("EncodeRateCommentaryM")]
        EncodeRateCommentaryM = 138,
        [Description("EncodeRateCommentaryMax")]
        EncodeRateCommentaryMax = 139,
        [Description("EncodeRateHigh")]
        EncodeRateHigh = 140,
        [Description("EncodeRateL")]
        EncodeRateL = 141,
        [Description("EncodeRateLow")]
        EncodeRateLow = 142,
        [Description("EncodeRateLowPlus")]
        EncodeRateLowPlus = 143,
        [Description("EncodeRateLowRepeatFold")]
        EncodeRateLowRepeatFold = 144,
        [Description("EncodeRateM")]
        EncodeRateM = 145,
        [Description("EncodeRateMax")]
        EncodeRateMax = 146,
        [Description("EncodeRateNormal")]
        EncodeRateNormal = 147,
        [Description("Extended")]
        Extended = 148,
        [Description("Extra")]
        Extra = 149,
        [Description("F0_Q6")]
        F0_Q6 = 150,
        [Description("F16000")]
        F16000 = 151,
        [Description("F24000")]
        F24000 = 152,
        [Description("F6th")]
        F6th = 153,
        /// <summary>
        /// The FACTOR_ names follow the F number up to FACTOR_15 but follow the integer from
        /// FACTOR_18 on. FACTOR_13 names F13, and FACTOR_18 also names F13 because F13's integer is
        /// 18, so both are the value 18. FACTOR_14 and FACTOR_19, and FACTOR_15 and FACTOR_20, pair
        /// up the same way, and FACTOR_24 shares F2_Negative's 24. FACTOR3 and FACTOR_3 both share
        /// 3.
        /// </summary>
        FACTOR3 = F3,
        FACTOR5 = F5,
        FACTOR7 = F7,
        FACTOR_1 = F1,
        FACTOR_10 = F10,
        FACTOR_11 = F11,
        FACTOR_12 = F12,
        FACTOR_13 = F13,
        FACTOR_14 = F14,
        FACTOR_15 = F15,
        FACTOR_18 = F13,
        FACTOR_19 = F14,
        FACTOR_2 = F2,
        FACTOR_20 = F15,
        FACTOR_21 = F16,
        FACTOR_24 = F2_Negative,
        FACTOR_25 = F1_Negative,
        FACTOR_26 = F0,
        FACTOR_3 = F3,
        FACTOR_4 = F4,
        FACTOR_5 = F5,
        FACTOR_6 = F6,
        FACTOR_7 = F7,
        FACTOR_8 = F8,
        FACTOR_9 = F9,
        FIVE = F5,
        FOUR = F4,
        /// <summary>
        /// The F_ names run from F_10p42kHz (161) to F_8p7kHz (179), each with its own value, and
        /// none shares a value with the F members. F_18 (164) is neither F13 nor FACTOR_18, both of
        /// which are 18. No member holds 154 to 160.
        /// </summary>
        [Description("F_10p42kHz")]
        F_10p42kHz = 161,
        [Description("F_13p02kHz")]
        F_13p02kHz = 162,
        [Description("F_16p29kHz")]
        F_16p29kHz = 163,
        [Description("F_18")]
        F_18 = 164,
        [Description("F_19p5kHz")]
        F_19p5kHz = 165,
        [Description("F_20")]
        F_20 = 166,
        [Description("F_21p71kHz")]
        F_21p71kHz = 167,
        [Description("F_22")]
        F_22 = 168,
        [Description("F_24")]
        F_24 = 169,
        [Description("F_24p43kHz")]
        F_24p43kHz = 170,
        [Description("F_26")]
        F_26 = 171,
        [Description("F_28")]
        F_28 = 172,
        [Description("F_30")]
        F_30 = 173,
        [Description("F_4p34kHz")]
        F_4p34kHz = 174,
        [Description("F_6kHz")]
        F_6kHz = 175,
        [Description("F_6p51kHz")]
        F_6p51kHz = 176,
        [Description("F_7p24kHz")]
        F_7p24kHz = 177,
        [Description("F_8kHz")]
        F_8kHz = 178,
        [Description("F_8p7kHz")]
        F_8p7kHz = 179,
        /// <summary>
        /// Fact1 to Fact13 share the F values, so Fact13 is 18, not 13.
        /// </summary>
        Fact1 = F1,
        Fact10 = F10,
        Fact11 = F11,
        Fact12 = F12,
        Fact13 = F13,
        Fact2 = F2,
        Fact3 = F3,
        Fact4 = F4,
        Fact5 = F5,
        Fact6 = F6,
        Fact7 = F7,
        Fact8 = F8,
        Fact9 = F9,
        Factor06 = F6,
        /// <summary>
        /// Factor0_0 shares F0's 26, but Factor0_0dB on the next line shares F1's 1, so the dB
        /// suffix lands on a different member. Factor06 shares F6's 6.
        /// </summary>
        Factor0_0 = F0,
        /// <summary>
        /// The dB names map onto F1 to F12 in order: Factor0_0dB F1, Factor1_4dB F2, Factor2_2dB
        /// F3, Factor3_0dB F4, Factor3_9dB F5, Factor4_1dB F6, Factor4_3dB F7, Factor4_5dB F8,
        /// Factor4_9dB F9, Factor5_3dB F10, Factor6_0dB F11, Factor7_3dB F12. So (int)Factor4_5dB
        /// is 8. These names share no value with the Factor_minus_ and Factor_plus_ members.
        /// </summary>
        Factor0_0dB = F1,
        Factor1 = F1,
        Factor10 = F10,
        /// <summary>
        /// Factor10_11 (181) and the other two-number Factor names hold their own values, so
        /// Factor10_11 equals neither Factor10 (10) nor Factor11 (11). No member holds 180.
        /// </summary>
        [Description("Factor10_11")]
        Factor10_11 = 181,
        Factor11 = F11,
        [Description("Factor11K")]
        Factor11K = 182,
        [Description("Factor11_12")]
        Factor11_12 = 183,
        Factor12 = F12,
        [Description("Factor12_13")]
        Factor12_13 = 184,
        Factor13 = F13,
        [Description("Factor13_14")]
        Factor13_14 = 185,
        Factor14 = F14,
        [Description("Factor14_15")]
        Factor14_15 = 186,
        [Description("Factor15_16")]
        Factor15_16 = 187,
        Factor16 = F16,
        [Description("Factor16_PCM")]
        Factor16_PCM = 188,
        [Description("Factor17")]
        Factor17 = 189,
        /// <summary>
        /// Factor18 names FACTOR_18, which names F13, so the chain resolves at compile time to 18,
        /// and Factor18 and Factor13 are the same value. Factor19 to Factor21 and Factor24 to
        /// Factor26 resolve the same way, to 19 to 21 and 24 to 26.
        /// </summary>
        Factor18 = FACTOR_18,
        Factor19 = FACTOR_19,
        [Description("Factor1_1")]
        Factor1_1 = 190,
        [Description("Factor1_2")]
        Factor1_2 = 191,
        Factor1_4dB = F2,
        Factor2 = F2,
        Factor20 = FACTOR_20,
        Factor21 = FACTOR_21,
        [Description("Factor22")]
        Factor22 = 193,
        [Description("Factor22K")]
        Factor22K = 194,
        [Description("Factor23")]
        Factor23 = 195,
        Factor24 = FACTOR_24,
        Factor25 = FACTOR_25,
        Factor26 = FACTOR_26,
        Factor2_2dB = F3,
        [Description("Factor2_3")]
        Factor2_3 = 197,
        Factor3 = F3,
        [Description("Factor36dot10kHz_3bit")]
        Factor36dot10kHz_3bit = 198,
        /// <summary>
        /// Factor38 (199) and Factor70 (214) are ordinary values, not F aliases.
        /// </summary>
        [Description("Factor38")]
        Factor38 = 199,
        Factor3_0dB = F4,
        [Description("Factor3_4")]
        Factor3_4 = 201,
        Factor3_9dB = F5,
        Factor4 = F4,
        [Description("Factor46dot875kHz_3bit")]
        Factor46dot875kHz_3bit = 203,
        Factor4_1dB = F6,
        Factor4_3dB = F7,
        [Description("Factor4_5")]
        Factor4_5 = 206,
        Factor4_5dB = F8,
        Factor4_9dB = F9,
        Factor5 = F5,
        Factor5_3dB = F10,
        [Description("Factor5_6")]
        Factor5_6 = 210,
        Factor6 = F6,
        Factor6_0dB = F11,
        [Description("Factor6_7")]
        Factor6_7 = 212,
        [Description("Factor6x")]
        Factor6x = 213,
        Factor7 = F7,
        [Description("Factor70")]
        Factor70 = 214,
        Factor7_3dB = F12,
        [Description("Factor7_8")]
        Factor7_8 = 216,
        Factor8 = F8,
        [Description("Factor8_9")]
        Factor8_9 = 217,
        Factor9 = F9,
        [Description("Factor9_10")]
        Factor9_10 = 218,
        [Description("FactorA")]
        FactorA = 219,
        [Description("FactorB")]
        FactorB = 220,
        [Description("FactorC")]
        FactorC = 221,
        /// <summary>
        /// FactorM1_0 and FactorM2_0 share 25 and 24 with F1_Negative and F2_Negative, and MinusOne
        /// and MinusTwo further down do the same.
        /// </summary>
        FactorM1_0 = F1_Negative,
        FactorM2_0 = F2_Negative,
        [Description("FactorMax")]
        FactorMax = 222,
        [Description("Factor_0p1")]
        Factor_0p1 = 223,
        [Description("Factor_0p2")]
        Factor_0p2 = 224,
        [Description("Factor_0p3")]
        Factor_0p3 = 225,
        [Description("Factor_0p4")]
        Factor_0p4 = 226,
        [Description("Factor_0p5")]
        Factor_0p5 = 227,
        [Description("Factor_0p6")]
        Factor_0p6 = 228,
        [Description("Factor_0p7")]
        Factor_0p7 = 229,
        [Description("Factor_0p8")]
        Factor_0p8 = 230,
        [Description("Factor_0p9")]
        Factor_0p9 = 231,
        Factor_1 = F1,
        Factor_10 = F10,
        Factor_11 = F11,
        [Description("Factor_11Khz_16Bit")]
        Factor_11Khz_16Bit = 232,
        Factor_12 = F12,
        [Description("Factor_16Khz_16Bit")]
        Factor_16Khz_16Bit = 233,
        [Description("Factor_16Khz_32Bit_ADPCM")]
        Factor_16Khz_32Bit_ADPCM = 234,
        [Description("Factor_16Khz_3Bit_ADPCM")]
        Factor_16Khz_3Bit_ADPCM = 235,
        [Description("Factor_16_16")]
        Factor_16_16 = 236,
        [Description("Factor_16_24")]
        Factor_16_24 = 237,
        [Description("Factor_16_32")]
        Factor_16_32 = 238,
        [Description("Factor_16_44")]
        Factor_16_44 = 239,
        [Description("Factor_16_48")]
        Factor_16_48 = 240,
        [Description("Factor_16_64")]
        Factor_16_64 = 241,
        /// <summary>
        /// Factor_1p0 (242) is a value of its own and does not equal Factor_1, which shares F1's 1.
        /// Likewise, Factor_0p1 to Factor_0p9 (223 to 231) lie apart from everything in the F
        /// range.
        /// </summary>
        [Description("Factor_1p0")]
        Factor_1p0 = 242,
        [Description("Factor_1p2")]
        Factor_1p2 = 243,
        [Description("Factor_1p3")]
        Factor_1p3 = 244,
        [Description("Factor_1p4")]
        Factor_1p4 = 245,
        Factor_2 = F2,
        [Description("Factor_22Khz_16Bit")]
        Factor_22Khz_16Bit = 246,
        [Description("Factor_22Khz_32Bit_ADPCM")]
        Factor_22Khz_32Bit_ADPCM = 247,
        [Description("Factor_22_22")]
        Factor_22_22 = 248,
        [Description("Factor_22_48")]
        Factor_22_48 = 249,
        [Description("Factor_24_24")]
        Factor_24_24 = 250,
        [Description("Factor_24_32")]
        Factor_24_32 = 251,
        [Description("Factor_24_44")]
        Factor_24_44 = 252,
        [Description("Factor_24_48")]
        Factor_24_48 = 253,
        Factor_3 = F3,
        [Description("Factor_32Khz_16Bit")]
        Factor_32Khz_16Bit = 254,
        [Description("Factor_32Khz_32Bit_ADPCM")]
        Factor_32Khz_32Bit_ADPCM = 255,
        [Description("Factor_32_32")]
        Factor_32_32 = 256,
        Factor_4 = F4,
        [Description("Factor_44Khz_16Bit")]
        Factor_44Khz_16Bit = 257,
        [Description("Factor_44Khz_32Bit_ADPCM")]
        Factor_44Khz_32Bit_ADPCM = 258,
        [Description("Factor_48_48")]
        Factor_48_48 = 259,
        Factor_5 = F5,
        Factor_6 = F6,
        Factor_7 = F7,
        [Description("Factor_7_Modified")]
        Factor_7_Modified = 260,
        Factor_8 = F8,
        [Description("Factor_8Khz_16Bit")]
        Factor_8Khz_16Bit = 261,
        [Description("Factor_8Khz_3Bit_ADPCM")]
        Factor_8Khz_3Bit_ADPCM = 262,
        [Description("Factor_8Khz_4Bit_ADPCM")]
        Factor_8Khz_4Bit_ADPCM = 263,
        Factor_9 = F9,
        [Description("Factor_TELREVAN_V10")]
        Factor_TELREVAN_V10 = 264,
        [Description("Factor_TELREVAN_V17")]
        Factor_TELREVAN_V17 = 265,
        [Description("Factor_TELREVAN_V6")]
        Factor_TELREVAN_V6 = 266,
        /// <summary>
        /// The Factor_minus_ dB names (267 to 284) are ordinary values, separate from the dB ladder
        /// above: Factor_minus_6_dB is 282, while Factor6_0dB is F11's 11. Their integers follow
        /// the text order of their names, so Factor_minus_12_dB (268) sits below Factor_minus_3_dB
        /// (277).
        /// </summary>
        [Description("Factor_minus_0_dB")]
        Factor_minus_0_dB = 267,
        [Description("Factor_minus_12_dB")]
        Factor_minus_12_dB = 268,
        [Description("Factor_minus_15_dB")]
        Factor_minus_15_dB = 269,
        [Description("Factor_minus_18_dB")]
        Factor_minus_18_dB = 270,
        [Description("Factor_minus_1_5_dB")]
        Factor_minus_1_5_dB = 271,
        [Description("Factor_minus_21_dB")]
        Factor_minus_21_dB = 272,
        [Description("Factor_minus_24_dB")]
        Factor_minus_24_dB = 273,
        [Description("Factor_minus_27_dB")]
        Factor_minus_27_dB = 274,
        [Description("Factor_minus_30_dB")]
        Factor_minus_30_dB = 275,
        [Description("Factor_minus_36_dB")]
        Factor_minus_36_dB = 276,
        [Description("Factor_minus_3_dB")]
        Factor_minus_3_dB = 277,
        [Description("Factor_minus_42_dB")]
        Factor_minus_42_dB = 278,
        [Description("Factor_minus_48_dB")]
        Factor_minus_48_dB = 279,
        [Description("Factor_minus_4_dB")]
        Factor_minus_4_dB = 280,
        [Description("Factor_minus_60_dB")]
        Factor_minus_60_dB = 281,
        [Description("Factor_minus_6_dB")]
        Factor_minus_6_dB = 282,
        [Description("Factor_minus_96_dB")]
        Factor_minus_96_dB = 283,
        [Description("Factor_minus_9_dB")]
        Factor_minus_9_dB = 284,
        /// <summary>
        /// Factor_plus_12_dB, Factor_plus_18_dB and Factor_plus_6_dB take 285 to 287 in text order.
        /// </summary>
        [Description("Factor_plus_12_dB")]
        Factor_plus_12_dB = 285,
        [Description("Factor_plus_18_dB")]
        Factor_plus_18_dB = 286,
        [Description("Factor_plus_6_dB")]
        Factor_plus_6_dB = 287,
        Fifteen = F15,
        Five = F5,
        /// <summary>
        /// The Fixed names take 288 to 300 in a row, and the integer does not carry the rate
        /// written in the name.
        /// </summary>
        [Description("Fixed_1801bps_A0")]
        Fixed_1801bps_A0 = 288,
        [Description("Fixed_1871bps_A1")]
        Fixed_1871bps_A1 = 289,
        [Description("Fixed_1915bps_A2")]
        Fixed_1915bps_A2 = 290,
        [Description("Fixed_1972bps_A3")]
        Fixed_1972bps_A3 = 291,
        [Description("Fixed_2002bps_A4")]
        Fixed_2002bps_A4 = 292,
        [Description("Fixed_2164bps_A5")]
        Fixed_2164bps_A5 = 293,
        [Description("Fixed_2348bps_A6")]
        Fixed_2348bps_A6 = 294,
        [Description("Fixed_2432bps_A7")]
        Fixed_2432bps_A7 = 295,
        [Description("Fixed_2562bps_A8")]
        Fixed_2562bps_A8 = 296,
        [Description("Fixed_2657bps_A9")]
        Fixed_2657bps_A9 = 297,
        [Description("Fixed_2735bps_AA")]
        Fixed_2735bps_AA = 298,
        [Description("Fixed_2784bps_AB")]
        Fixed_2784bps_AB = 299,
        [Description("Fixed_2844bps_AC")]
        Fixed_2844bps_AC = 300,
        Four = F4,
        [Description("FourBit")]
        FourBit = 301,
        FourTeen = F14,
        [Description("Four_0nd")]
        Four_0nd = 302,
        Fourteen = F14,
        [Description("Fourth_0nd")]
        Fourth_0nd = 303,
        [Description("Fourth_1nd")]
        Fourth_1nd = 304,
        [Description("Fourth_2nd")]
        Fourth_2nd = 305,
        [Description("Fourth_3rd")]
        Fourth_3rd = 306,
        [Description("Fourth_4th")]
        Fourth_4th = 307,
        [Description("Fourth_6th")]
        Fourth_6th = 308,
        /// <summary>
        /// FrameSize1 to FrameSize12 take 309 to 320 in text order, so FrameSize10 (310) is below
        /// FrameSize2 (313). Comparing or subtracting the integers does not follow the numbers in
        /// the names.
        /// </summary>
        [Description("FrameSize1")]
        FrameSize1 = 309,
        [Description("FrameSize10")]
        FrameSize10 = 310,
        [Description("FrameSize11")]
        FrameSize11 = 311,
        [Description("FrameSize12")]
        FrameSize12 = 312,
        [Description("FrameSize2")]
        FrameSize2 = 313,
        [Description("FrameSize3")]
        FrameSize3 = 314,
        [Description("FrameSize4")]
        FrameSize4 = 315,
        [Description("FrameSize5")]
        FrameSize5 = 316,
        [Description("FrameSize6")]
        FrameSize6 = 317,
        [Description("FrameSize7")]
        FrameSize7 = 318,
        [Description("FrameSize8")]
        FrameSize8 = 319,
        [Description("FrameSize9")]
        FrameSize9 = 320,
        [Description("FramesPerSecond16")]
        FramesPerSecond16 = 321,
        [Description("FramesPerSecond32")]
        FramesPerSecond32 = 322,
        [Description("FramesPerSecond48")]
        FramesPerSecond48 = 323,
        [Description("GapLess")]
        GapLess = 324,
        [Description("GenMode2")]
        GenMode2 = 325,
        [Description("GoodQuality")]
        GoodQuality = 326,
        [Description("GoodQuality2002v")]
        GoodQuality2002v = 327,
        [Description("H")]
        H = 328,
        [Description("Hbasic")]
        Hbasic = 329,
        /// <summary>
        /// High shares F12's 12, whose text ends in "H", and Low further down shares F1's 1.
        /// Highest (331) and Lowest (360) are separate values. No member holds 330.
        /// </summary>
        High = F12,
        [Description("Highest")]
        Highest = 331,
        [Description("Hless")]
        Hless = 332,
        [Description("Hlessminus")]
        Hlessminus = 333,
        [Description("Hlessplus")]
        Hlessplus = 334,
        [Description("Hminus")]
        Hminus = 335,
        [Description("I256")]
        I256 = 336,
        [Description("IMA_128")]
        IMA_128 = 337,
        [Description("IMA_32")]
        IMA_32 = 338,
        [Description("IMA_64")]
        IMA_64 = 339,
        /// <summary>
        /// Invalid (340), NA (464), None (507), NoneFactor (508), NotSet (510), UNSET (686) and
        /// Undefined (687) are ordinary values, none of them equal to UNKNOWN (-1). A test against
        /// UNKNOWN alone matches none of them.
        /// </summary>
        [Description("Invalid")]
        Invalid = 340,
        [Description("J")]
        J = 341,
        [Description("L")]
        L = 342,
        [Description("L048M12_R16")]
        L048M12_R16 = 343,
        [Description("L048M14_R16")]
        L048M14_R16 = 344,
        [Description("L048M15_R16")]
        L048M15_R16 = 345,
        [Description("L048M6_WAV32")]
        L048M6_WAV32 = 346,
        /// <summary>
        /// Level1 to Level12 share F1 to F12, and Level_1 to Level_12 name those Level members, so
        /// Level_12 is 12. No member holds 347 to 359.
        /// </summary>
        Level1 = F1,
        Level10 = F10,
        Level11 = F11,
        Level12 = F12,
        Level2 = F2,
        Level3 = F3,
        Level4 = F4,
        Level5 = F5,
        Level6 = F6,
        Level7 = F7,
        Level8 = F8,
        Level9 = F9,
        Level_1 = Level1,
        Level_10 = Level10,
        Level_11 = Level11,
        Level_12 = Level12,
        Level_2 = Level2,
        Level_3 = Level3,
        Level_4 = Level4,
        Level_5 = Level5,
        Level_6 = Level6,
        Level_7 = Level7,
        Level_8 = Level8,
        Level_9 = Level9,
        Low = F1,
        [Description("Lowest")]
        Lowest = 360,
        /// <summary>
        /// The Lv7 names take 361 to 373 in text order, so Lv7_PP_15_2400bps (361) sits below
        /// Lv7_PP_15_700bps (362). The integers do not rank the rates written in the names.
        /// </summary>
        [Description("Lv7_PP_15_2400bps")]
        Lv7_PP_15_2400bps = 361,
        [Description("Lv7_PP_15_700bps")]
        Lv7_PP_15_700bps = 362,
        [Description("Lv7_P_15_1800bps")]
        Lv7_P_15_1800bps = 363,
        [Description("Lv7_P_15_900bps")]
        Lv7_P_15_900bps = 364,
        [Description("Lv7_SPP_15_4400bps")]
        Lv7_SPP_15_4400bps = 365,
        [Description("Lv7_SPP_15_5000bps")]
        Lv7_SPP_15_5000bps = 366,
        [Description("Lv7_SP_15_3200bps")]
        Lv7_SP_15_3200bps = 367,
        [Description("Lv7_SP_15_3800bps")]
        Lv7_SP_15_3800bps = 368,
        [Description("Lv7_SSPP_15_6800bps")]
        Lv7_SSPP_15_6800bps = 369,
        [Description("Lv7_SSP_15_5600bps")]
        Lv7_SSP_15_5600bps = 370,
        [Description("Lv7_SSP_15_6200bps")]
        Lv7_SSP_15_6200bps = 371,
        [Description("Lv7_SSS_15_7400bps")]
        Lv7_SSS_15_7400bps = 372,
        [Description("Lv7_S_15_8000bps")]
        Lv7_S_15_8000bps = 373,
        [Description("Lv8_Sv19_sbwr_15_160Kbps")]
        Lv8_Sv19_sbwr_15_160Kbps = 374,
        [Description("Lv8_Sv19_sbwr_15_320Kbps")]
        Lv8_Sv19_sbwr_15_320Kbps = 375,
        [Description("Lv8_Sv19_sbwr_15_352Kbps")]
        Lv8_Sv19_sbwr_15_352Kbps = 376,
        [Description("Lv8_Sv19_sbwr_19_250Kbps")]
        Lv8_Sv19_sbwr_19_250Kbps = 377,
        [Description("Lv9_TvbHigh35")]
        Lv9_TvbHigh35 = 378,
        [Description("Lv9_TvbLossy900")]
        Lv9_TvbLossy900 = 379,
        [Description("Lv9_TvbMedium18")]
        Lv9_TvbMedium18 = 380,
        [Description("M4_128")]
        M4_128 = 381,
        [Description("M4_32")]
        M4_32 = 382,
        [Description("M4_64")]
        M4_64 = 383,
        [Description("M5_128")]
        M5_128 = 384,
        [Description("M5_256")]
        M5_256 = 385,
        [Description("M5_64")]
        M5_64 = 386,
        [Description("MEDIUM")]
        MEDIUM = 387,
        [Description("MH")]
        MH = 388,
        [Description("MHbasic")]
        MHbasic = 389,
        [Description("MHless")]
        MHless = 390,
        [Description("MHlessminus")]
        MHlessminus = 391,
        [Description("MHminus")]
        MHminus = 392,
        [Description("MIXED")]
        MIXED = 393,
        /// <summary>
        /// MONO08 to MONO56 take 394 to 406, stepping by one per member while the number in the
        /// name steps by 4.
        /// </summary>
        [Description("MONO08")]
        MONO08 = 394,
        [Description("MONO12")]
        MONO12 = 395,
        [Description("MONO16")]
        MONO16 = 396,
        [Description("MONO20")]
        MONO20 = 397,
        [Description("MONO24")]
        MONO24 = 398,
        [Description("MONO28")]
        MONO28 = 399,
        [Description("MONO32")]
        MONO32 = 400,
        [Description("MONO36")]
        MONO36 = 401,
        [Description("MONO40")]
        MONO40 = 402,
        [Description("MONO44")]
        MONO44 = 403,
        [Description("MONO48")]
        MONO48 = 404,
        [Description("MONO52")]
        MONO52 = 405,
        [Description("MONO56")]
        MONO56 = 406,
        [Description("MaxBits_9")]
        MaxBits_9 = 407,
        [Description("MaximumValue")]
        MaximumValue = 408,
        /// <summary>
        /// Md1 to Md26 also follow text order: Md1 is 409, Md10 is 410 and Md2 is 415.
        /// </summary>
        [Description("Md1")]
        Md1 = 409,
        [Description("Md10")]
        Md10 = 410,
        [Description("Md11")]
        Md11 = 411,
        [Description("Md12")]
        Md12 = 412,
        [Description("Md18")]
        Md18 = 413,
        [Description("Md19")]
        Md19 = 414,
        [Description("Md2")]
        Md2 = 415,
        [Description("Md20")]
        Md20 = 416,
        [Description("Md21")]
        Md21 = 417,
        [Description("Md24")]
        Md24 = 418,
        [Description("Md25")]
        Md25 = 419,
        [Description("Md26")]
        Md26 = 420,
        [Description("Md3")]
        Md3 = 421,
        [Description("Md4")]
        Md4 = 422,
        [Description("Md5")]
        Md5 = 423,
        [Description("Md6")]
        Md6 = 424,
        [Description("Md7")]
        Md7 = 425,
        [Description("Md8")]
        Md8 = 426,
        [Description("Md9")]
        Md9 = 427,
        [Description("MdimOff")]
        MdimOff = 428,
        [Description("MdimOn")]
        MdimOn = 429,
        [Description("MediumQuality")]
        MediumQuality = 430,
        MinusOne = F1_Negative,
        MinusTwo = F2_Negative,
        [Description("MixBit15_1_16")]
        MixBit15_1_16 = 431,
        [Description("MixBit15_1_30")]
        MixBit15_1_30 = 432,
        [Description("MixBit15_1_33")]
        MixBit15_1_33 = 433,
        [Description("MixBit16_1_29")]
        MixBit16_1_29 = 434,
        [Description("MixBit16_1_37")]
        MixBit16_1_37 = 435,
        [Description("MixBit16_1_74")]
        MixBit16_1_74 = 436,
        [Description("MixBit16_1_83")]
        MixBit16_1_83 = 437,
        [Description("MixBit4As5")]
        MixBit4As5 = 438,
        [Description("MixBit4As5Pcm")]
        MixBit4As5Pcm = 439,
        [Description("MixBit5")]
        MixBit5 = 440,
        [Description("MixMode")]
        MixMode = 441,
        [Description("Mix_18_4")]
        Mix_18_4 = 442,
        [Description("Mix_27_4")]
        Mix_27_4 = 443,
        [Description("Mix_28_4")]
        Mix_28_4 = 444,
        [Description("Mix_30_4")]
        Mix_30_4 = 445,
        [Description("Mix_32_4")]
        Mix_32_4 = 446,
        [Description("Mix_33_4")]
        Mix_33_4 = 447,
        [Description("Mix_37_5")]
        Mix_37_5 = 448,
        [Description("Mix_38_5")]
        Mix_38_5 = 449,
        [Description("Mix_38_50")]
        Mix_38_50 = 450,
        [Description("Mix_5_4")]
        Mix_5_4 = 451,
        [Description("MlawOff")]
        MlawOff = 452,
        [Description("MlawOn")]
        MlawOn = 453,
        [Description("Mode_0")]
        Mode_0 = 454,
        [Description("Mode_1")]
        Mode_1 = 455,
        [Description("Mode_2")]
        Mode_2 = 456,
        [Description("Mode_3")]
        Mode_3 = 457,
        [Description("Mpneg")]
        Mpneg = 458,
        [Description("Mppos")]
        Mppos = 459,
        [Description("Mppus")]
        Mppus = 460,
        [Description("Mute")]
        Mute = 461,
        [Description("MutePcm")]
        MutePcm = 462,
        [Description("N1")]
        N1 = 463,
        [Description("NA")]
        NA = 464,
        NINE = F9,
        [Description("NN12")]
        NN12 = 465,
        [Description("NN16")]
        NN16 = 466,
        [Description("NN24")]
        NN24 = 467,
        [Description("NN48")]
        NN48 = 468,
        [Description("NN60")]
        NN60 = 469,
        [Description("NN72")]
        NN72 = 470,
        [Description("NN96")]
        NN96 = 471,
        [Description("NX1Low")]
        NX1Low = 472,
        [Description("NX1_1BitDeltaNs")]
        NX1_1BitDeltaNs = 473,
        [Description("NX1_1BitDeltaNsEnhance")]
        NX1_1BitDeltaNsEnhance = 474,
        /// <summary>
        /// NX1_1BitDeltaNs_Enhance shares 474 with NX1_1BitDeltaNsEnhance, while NX1_1BitDeltaNs
        /// (473) is separate. The same name NX1_1BitDeltaNsEnhance is 119 in
        /// VoiceEncodingAlgorithm.
        /// </summary>
        NX1_1BitDeltaNs_Enhance = NX1_1BitDeltaNsEnhance,
        [Description("NX1_1bit")]
        NX1_1bit = 475,
        [Description("NX1_2bit_Backup")]
        NX1_2bit_Backup = 476,
        [Description("NX1_2bit_Backup_Enhance")]
        NX1_2bit_Backup_Enhance = 477,
        [Description("NX1_2bit_Backup_NS_Enhance")]
        NX1_2bit_Backup_NS_Enhance = 478,
        [Description("NX1_2bit_Enhance")]
        NX1_2bit_Enhance = 479,
        [Description("NX1_2k0")]
        NX1_2k0 = 480,
        [Description("NX1_3bit")]
        NX1_3bit = 481,
        [Description("NX1_3bit_Enhance")]
        NX1_3bit_Enhance = 482,
        [Description("NX1_4bit")]
        NX1_4bit = 483,
        [Description("NX1_4bit_Enhance")]
        NX1_4bit_Enhance = 484,
        [Description("NX1_Factor_0p0")]
        NX1_Factor_0p0 = 485,
        [Description("NX1_Factor_0p1")]
        NX1_Factor_0p1 = 486,
        [Description("NX1_Factor_0p2")]
        NX1_Factor_0p2 = 487,
        [Description("NX1_Factor_0p3")]
        NX1_Factor_0p3 = 488,
        [Description("NX1_Factor_1p0")]
        NX1_Factor_1p0 = 489,
        [Description("NX1_Factor_1p1")]
        NX1_Factor_1p1 = 490,
        [Description("NX1_Factor_1p2")]
        NX1_Factor_1p2 = 491,
        [Description("NX1_Half")]
        NX1_Half = 492,
        [Description("NX1_Unchanged")]
        NX1_Unchanged = 493,
        [Description("NXP_BV1")]
        NXP_BV1 = 494,
        [Description("NY2_8bit")]
        NY2_8bit = 495,
        [Description("NY4_FR1k2")]
        NY4_FR1k2 = 496,
        [Description("NY4_FR2k8")]
        NY4_FR2k8 = 497,
        [Description("NY6Low")]
        NY6Low = 498,
        [Description("NY6_ADPCM")]
        NY6_ADPCM = 499,
        [Description("NY6_Factor_0p0")]
        NY6_Factor_0p0 = 500,
        [Description("NY6_Factor_0p1")]
        NY6_Factor_0p1 = 501,
        [Description("NY6_HR2k0")]
        NY6_HR2k0 = 502,
        [Description("NY6_PWM")]
        NY6_PWM = 503,
        [Description("NY6_QUAL")]
        NY6_QUAL = 504,
        [Description("NY7Low")]
        NY7Low = 505,
        Nine = F9,
        [Description("NointeractivePCM")]
        NointeractivePCM = 506,
        [Description("None")]
        None = 507,
        [Description("NoneFactor")]
        NoneFactor = 508,
        [Description("Normal")]
        Normal = 509,
        [Description("NotSet")]
        NotSet = 510,
        /// <summary>
        /// The NyLmExt names map onto the F ladder. NyLmExtM6_32 through NyLmExtM1_12 share F1 to
        /// F5, and NyLmExtG0_24 through NyLmExtG6_32 share F6 to F16, so NyLmExtG4_48 shares F13's
        /// 18. NyLmExt_0 shares PCM's 13. No member holds 511 to 527.
        /// </summary>
        NyLmExtG0_24 = F6,
        NyLmExtG1_12 = F7,
        NyLmExtG2_0 = F8,
        NyLmExtG2_24 = F9,
        NyLmExtG3_12 = F10,
        NyLmExtG3_36 = F11,
        NyLmExtG4_24 = F12,
        NyLmExtG4_48 = F13,
        NyLmExtG6_0 = F14,
        NyLmExtG6_16 = F15,
        NyLmExtG6_32 = F16,
        NyLmExtM1_12 = F5,
        NyLmExtM2_24 = F4,
        NyLmExtM3_36 = F3,
        NyLmExtM4_48 = F2,
        NyLmExtM6_32 = F1,
        NyLmExt_0 = PCM,
        ONE = F1,
        [Description("ONE_OVER_SIX")]
        ONE_OVER_SIX = 528,
        One = F1,
        [Description("Option6")]
        Option6 = 529,
        [Description("Option8")]
        Option8 = 530,
        [Description("P0")]
        P0 = 531,
        [Description("P09")]
        P09 = 532,
        [Description("P10")]
        P10 = 533,
        [Description("P11")]
        P11 = 534,
        [Description("P12")]
        P12 = 535,
        [Description("P13")]
        P13 = 536,
        [Description("PCM10")]
        PCM10 = 537,
        /// <summary>
        /// PCM16 here is 538, and PCM4 and PCM5 are 539 and 540, all apart from PCM (13). In
        /// VoiceEncodingAlgorithm the same three names hold 149, 150 and 151.
        /// </summary>
        [Description("PCM16")]
        PCM16 = 538,
        [Description("PCM4")]
        PCM4 = 539,
        [Description("PCM5")]
        PCM5 = 540,
        [Description("PCM_12bit_8kHz")]
        PCM_12bit_8kHz = 541,
        [Description("PCM_8_Intergt")]
        PCM_8_Intergt = 542,
        [Description("PCM_8bit_8kHz")]
        PCM_8bit_8kHz = 543,
        [Description("PO1")]
        PO1 = 544,
        [Description("PO2")]
        PO2 = 545,
        [Description("PO3")]
        PO3 = 546,
        [Description("PO4")]
        PO4 = 547,
        [Description("PO5")]
        PO5 = 548,
        [Description("PO6")]
        PO6 = 549,
        [Description("PO7")]
        PO7 = 550,
        [Description("PO8")]
        PO8 = 551,
        [Description("PdmnegOn")]
        PdmnegOn = 552,
        [Description("PdmposOff")]
        PdmposOff = 553,
        [Description("PdmposOn")]
        PdmposOn = 554,
        [Description("Pitch")]
        Pitch = 555,
        [Description("Power8")]
        Power8 = 556,
        [Description("PwmnegOn")]
        PwmnegOn = 557,
        [Description("PwmposOff")]
        PwmposOff = 558,
        [Description("PwmposOn")]
        PwmposOn = 559,
        [Description("Q1")]
        Q1 = 560,
        [Description("Q10")]
        Q10 = 561,
        [Description("Q11")]
        Q11 = 562,
        [Description("Q12")]
        Q12 = 563,
        [Description("Q2")]
        Q2 = 564,
        [Description("Q3")]
        Q3 = 565,
        [Description("Q4")]
        Q4 = 566,
        [Description("Q5")]
        Q5 = 567,
        [Description("Q6")]
        Q6 = 568,
        [Description("Q7")]
        Q7 = 569,
        [Description("Q8")]
        Q8 = 570,
        [Description("Q9")]
        Q9 = 571,
        [Description("QioS16Full")]
        QioS16Full = 572,
        /// <summary>
        /// Quad shares F5's 5, and no member holds 573.
        /// </summary>
        Quad = F5,
        [Description("Quaneno_NY6_1")]
        Quaneno_NY6_1 = 574,
        [Description("Quaneno_NY6_2")]
        Quaneno_NY6_2 = 575,
        [Description("Quaneno_NY6_3")]
        Quaneno_NY6_3 = 576,
        [Description("Quaneno_VALRATRA_1")]
        Quaneno_VALRATRA_1 = 577,
        [Description("Quaneno_VALRATRA_2")]
        Quaneno_VALRATRA_2 = 578,
        [Description("Quaneno_VALRATRA_3")]
        Quaneno_VALRATRA_3 = 579,
        /// <summary>
        /// Ratio1 to Ratio12 take 580 to 591 in text order, so Ratio10 (581) sits below Ratio2
        /// (584).
        /// </summary>
        [Description("Ratio1")]
        Ratio1 = 580,
        [Description("Ratio10")]
        Ratio10 = 581,
        [Description("Ratio11")]
        Ratio11 = 582,
        [Description("Ratio12")]
        Ratio12 = 583,
        [Description("Ratio2")]
        Ratio2 = 584,
        [Description("Ratio3")]
        Ratio3 = 585,
        [Description("Ratio4")]
        Ratio4 = 586,
        [Description("Ratio5")]
        Ratio5 = 587,
        [Description("Ratio6")]
        Ratio6 = 588,
        [Description("Ratio7")]
        Ratio7 = 589,
        [Description("Ratio8")]
        Ratio8 = 590,
        [Description("Ratio9")]
        Ratio9 = 591,
        [Description("Raw")]
        Raw = 592,
        [Description("S16kHz")]
        S16kHz = 593,
        [Description("SBC_0K")]
        SBC_0K = 594,
        [Description("SBC_10K")]
        SBC_10K = 595,
        [Description("SBC_11K")]
        SBC_11K = 596,
        [Description("SBC_12K")]
        SBC_12K = 597,
        [Description("SBC_13K")]
        SBC_13K = 598,
        [Description("SBC_14K")]
        SBC_14K = 599,
        [Description("SBC_15K")]
        SBC_15K = 600,
        [Description("SBC_16K")]
        SBC_16K = 601,
        [Description("SBC_1K")]
        SBC_1K = 602,
        [Description("SBC_2K")]
        SBC_2K = 603,
        [Description("SBC_3K")]
        SBC_3K = 604,
        [Description("SBC_4K")]
        SBC_4K = 605,
        [Description("SBC_5K")]
        SBC_5K = 606,
        [Description("SBC_6K")]
        SBC_6K = 607,
        [Description("SBC_7K")]
        SBC_7K = 608,
        [Description("SBC_8K")]
        SBC_8K = 609,
        [Description("SBC_9K")]
        SBC_9K = 610,
        /// <summary>
        /// SBC__1K and SBC__2K, with two underscores, share 602 and 603 with SBC_1K and SBC_2K. The
        /// SBC_ names themselves take 594 to 610 in text order, so SBC_10K (595) sits below SBC_1K
        /// (602).
        /// </summary>
        SBC__1K = SBC_1K,
        SBC__2K = SBC_2K,
        SEVEN = F7,
        SIX = F6,
        [Description("SPI_Md13")]
        SPI_Md13 = 611,
        [Description("SPI_Md15")]
        SPI_Md15 = 612,
        [Description("SPI_Md16")]
        SPI_Md16 = 613,
        [Description("SPI_Md17")]
        SPI_Md17 = 614,
        [Description("SPI_Md22")]
        SPI_Md22 = 615,
        [Description("SPI_Md23")]
        SPI_Md23 = 616,
        [Description("SUBBAND12")]
        SUBBAND12 = 617,
        [Description("SUBBAND16")]
        SUBBAND16 = 618,
        [Description("SUBBAND20")]
        SUBBAND20 = 619,
        [Description("SUBBAND24")]
        SUBBAND24 = 620,
        [Description("SUBBAND2542000BPS")]
        SUBBAND2542000BPS = 621,
        [Description("SUBBAND2552000BPS")]
        SUBBAND2552000BPS = 622,
        [Description("SUBBAND2582000BPS")]
        SUBBAND2582000BPS = 623,
        [Description("SUBBAND28")]
        SUBBAND28 = 624,
        [Description("SUBBAND32")]
        SUBBAND32 = 625,
        [Description("SUBBAND36")]
        SUBBAND36 = 626,
        [Description("SUBBAND4")]
        SUBBAND4 = 627,
        [Description("SUBBAND40")]
        SUBBAND40 = 628,
        [Description("SUBBAND8")]
        SUBBAND8 = 629,
        [Description("SUBBANDX6")]
        SUBBANDX6 = 630,
        [Description("SUB_H")]
        SUB_H = 631,
        [Description("SUB_Hbasic")]
        SUB_Hbasic = 632,
        [Description("SUB_Hless")]
        SUB_Hless = 633,
        [Description("SUB_Hminus")]
        SUB_Hminus = 634,
        [Description("SUB_L")]
        SUB_L = 635,
        [Description("SUB_MHless")]
        SUB_MHless = 636,
        [Description("SUB_MHlessminus")]
        SUB_MHlessminus = 637,
        [Description("SZD")]
        SZD = 638,
        [Description("Sample11_51952Hz")]
        Sample11_51952Hz = 639,
        [Description("Sample13_82342Hz")]
        Sample13_82342Hz = 640,
        [Description("Sample16_58770Hz")]
        Sample16_58770Hz = 641,
        [Description("SampleCompress_1")]
        SampleCompress_1 = 642,
        [Description("SampleCompress_10")]
        SampleCompress_10 = 643,
        [Description("SampleCompress_11")]
        SampleCompress_11 = 644,
        [Description("SampleCompress_12")]
        SampleCompress_12 = 645,
        [Description("SampleCompress_2")]
        SampleCompress_2 = 646,
        [Description("SampleCompress_3")]
        SampleCompress_3 = 647,
        [Description("SampleCompress_4")]
        SampleCompress_4 = 648,
        [Description("SampleCompress_5")]
        SampleCompress_5 = 649,
        [Description("SampleCompress_6")]
        SampleCompress_6 = 650,
        [Description("SampleCompress_7")]
        SampleCompress_7 = 651,
        [Description("SampleCompress_8")]
        SampleCompress_8 = 652,
        [Description("SampleCompress_9")]
        SampleCompress_9 = 653,
        [Description("SelectFilterCompress_0")]
        SelectFilterCompress_0 = 654,
        [Description("SelectFilterCompress_13")]
        SelectFilterCompress_13 = 655,
        [Description("SelectFilterCompress_14")]
        SelectFilterCompress_14 = 656,
        [Description("SelectFilterCompress_15")]
        SelectFilterCompress_15 = 657,
        [Description("SelectFilterCompress_16")]
        SelectFilterCompress_16 = 658,
        [Description("SelectFilterCompress_Minus1")]
        SelectFilterCompress_Minus1 = 659,
        [Description("SelectFilterCompress_Minus2")]
        SelectFilterCompress_Minus2 = 660,
        Seven = F7,
        [Description("SilenceFilter_2400")]
        SilenceFilter_2400 = 661,
        [Description("SilenceFilter_3200")]
        SilenceFilter_3200 = 662,
        Six = F6,
        Sixteen = F16,
        /// <summary>
        /// The SourceRate0 names take 663 to 678 in text order, so SourceRate0_7200 (675) sits
        /// above SourceRate0_32000 (674).
        /// </summary>
        [Description("SourceRate0_10400")]
        SourceRate0_10400 = 663,
        [Description("SourceRate0_11200")]
        SourceRate0_11200 = 664,
        [Description("SourceRate0_12000")]
        SourceRate0_12000 = 665,
        [Description("SourceRate0_12800")]
        SourceRate0_12800 = 666,
        [Description("SourceRate0_13600")]
        SourceRate0_13600 = 667,
        [Description("SourceRate0_14400")]
        SourceRate0_14400 = 668,
        [Description("SourceRate0_15200")]
        SourceRate0_15200 = 669,
        [Description("SourceRate0_16000")]
        SourceRate0_16000 = 670,
        [Description("SourceRate0_20000")]
        SourceRate0_20000 = 671,
        [Description("SourceRate0_24000")]
        SourceRate0_24000 = 672,
        [Description("SourceRate0_28000")]
        SourceRate0_28000 = 673,
        [Description("SourceRate0_32000")]
        SourceRate0_32000 = 674,
        [Description("SourceRate0_7200")]
        SourceRate0_7200 = 675,
        [Description("SourceRate0_8000")]
        SourceRate0_8000 = 676,
        [Description("SourceRate0_8800")]
        SourceRate0_8800 = 677,
        [Description("SourceRate0_9600")]
        SourceRate0_9600 = 678,
        [Description("Speech")]
        Speech = 679,
        [Description("Standard")]
        Standard = 680,
        TEN = F10,
        THIRTEEN = F13,
        THREE = F3,
        TWELVE = F12,
        TWO = F2,
        Ten = F10,
        [Description("Third_1nd")]
        Third_1nd = 681,
        [Description("Third_2nd")]
        Third_2nd = 682,
        [Description("Third_3rd")]
        Third_3rd = 683,
        [Description("Third_4th")]
        Third_4th = 684,
        Thirteen = F13,
        Three = F3,
        [Description("Tone")]
        Tone = 685,
        Twelve = F12,
        Two = F2,
        [Description("UNSET")]
        UNSET = 686,
        [Description("Undefined")]
        Undefined = 687,
        /// <summary>
        /// Unknow and Unknown share UNKNOWN's -1, and Unset shares UNSET's 686. NotSet (510) is a
        /// value separate from Unset.
        /// </summary>
        Unknow = UNKNOWN,
        Unknown = UNKNOWN,
        Unset = UNSET,
        /// <summary>
        /// V01 to V12 share F1 to F12, so V01 is 1. V1 just below is 697 and V2 is 701, so V1 and
        /// V01 are different values although they read alike. V10 to V12 are aliases like V01. No
        /// member holds 688 to 696 or 698 to 700.
        /// </summary>
        V01 = F1,
        V02 = F2,
        V03 = F3,
        V04 = F4,
        V05 = F5,
        V06 = F6,
        V07 = F7,
        V08 = F8,
        V09 = F9,
        [Description("V1")]
        V1 = 697,
        V10 = F10,
        V11 = F11,
        V12 = F12,
        [Description("V2")]
        V2 = 701,
        [Description("V3")]
        V3 = 702,
        [Description("V4")]
        V4 = 703,
        [Description("V41")]
        V41 = 704,
        [Description("V5")]
        V5 = 705,
        [Description("V6")]
        V6 = 706,
        [Description("V7")]
        V7 = 707,
        [Description("V8")]
        V8 = 708,
        [Description("V9")]
        V9 = 709,
        [Description("VALRATRA_ADPCM")]
        VALRATRA_ADPCM = 710,
        [Description("VALRATRA_ADPCM6")]
        VALRATRA_ADPCM6 = 711,
        [Description("VALRATRA_AMR4k75")]
        VALRATRA_AMR4k75 = 712,
        [Description("VALRATRA_Factor_0p0")]
        VALRATRA_Factor_0p0 = 713,
        [Description("VALRATRA_Factor_1p0")]
        VALRATRA_Factor_1p0 = 714,
        [Description("VALRATRA_Factor_2p0")]
        VALRATRA_Factor_2p0 = 715,
        [Description("VALRATRA_PCM")]
        VALRATRA_PCM = 716,
        [Description("VALRATRA_PCM12")]
        VALRATRA_PCM12 = 717,
        [Description("VALRATRA_PCM8")]
        VALRATRA_PCM8 = 718,
        [Description("VALRATRA_QUAL")]
        VALRATRA_QUAL = 719,
        VEF_FACTOR_3 = F3,
        VEF_FACTOR_5 = F5,
        VEF_FACTOR_6 = F6,
        [Description("VELO1")]
        VELO1 = 720,
        [Description("VELO7")]
        VELO7 = 721,
        [Description("Velocity1")]
        Velocity1 = 722,
        [Description("Velocity10")]
        Velocity10 = 723,
        [Description("Velocity11")]
        Velocity11 = 724,
        [Description("Velocity12")]
        Velocity12 = 725,
        [Description("Velocity2")]
        Velocity2 = 726,
        [Description("Velocity3")]
        Velocity3 = 727,
        [Description("Velocity4")]
        Velocity4 = 728,
        [Description("Velocity5")]
        Velocity5 = 729,
        [Description("Velocity6")]
        Velocity6 = 730,
        [Description("Velocity7")]
        Velocity7 = 731,
        [Description("Velocity8")]
        Velocity8 = 732,
        [Description("Velocity9")]
        Velocity9 = 733,
        [Description("Velocity_ADPCM4")]
        Velocity_ADPCM4 = 734,
        [Description("Velocity_ADPCM5")]
        Velocity_ADPCM5 = 735,
        [Description("Velocity_ADPCM8")]
        Velocity_ADPCM8 = 736,
        [Description("Velocity_Pcm")]
        Velocity_Pcm = 737,
        [Description("Voice")]
        Voice = 738,
        [Description("Wave")]
        Wave = 739,
        [Description("X1C0")]
        X1C0 = 740,
        [Description("X1Speed")]
        X1Speed = 741,
        [Description("X2Speed")]
        X2Speed = 742,
        [Description("XHalfSpeed")]
        XHalfSpeed = 743,
        [Description("XQuarterSpeed")]
        XQuarterSpeed = 744,
        [Description("Y6C0")]
        Y6C0 = 745,
        [Description("Y7C0")]
        Y7C0 = 746,
        /// <summary>
        /// _1 to _13 share F1 to F13, so _13 is 18.
        /// </summary>
        _1 = F1,
        _10 = F10,
        _11 = F11,
        _12 = F12,
        _13 = F13,
        _2 = F2,
        _3 = F3,
        _4 = F4,
        _5 = F5,
        _6 = F6,
        _7 = F7,
        _8 = F8,
        _9 = F9,
        /// <summary>
        /// _____ (747), ____x (748), ___xx (749) and __xxx (750) are separate values. _xXXXXX holds
        /// 751, and the six names below it that mix upper and lower x, including _xxxxxx, share
        /// that value. _xxxx (752) and _xxxxx (753) hold their own values.
        /// </summary>
        [Description("_____")]
        _____ = 747,
        [Description("____x")]
        ____x = 748,
        [Description("___xx")]
        ___xx = 749,
        [Description("__xxx")]
        __xxx = 750,
        [Description("_xXXXXX")]
        _xXXXXX = 751,
        _xxXXXX = _xXXXXX,
        _xxxXXX = _xXXXXX,
        [Description("_xxxx")]
        _xxxx = 752,
        _xxxxXX = _xXXXXX,
        _xxxxXx = _xXXXXX,
        [Description("_xxxxx")]
        _xxxxx = 753,
        _xxxxxX = _xXXXXX,
        _xxxxxx = _xXXXXX,
        f_6 = F6,
        /// <summary>
        /// The kbps names take 754 to 766 in text order, so kbps8_3 (765) sits above kbps32_2
        /// (764).
        /// </summary>
        [Description("kbps10_2")]
        kbps10_2 = 754,
        [Description("kbps11_4")]
        kbps11_4 = 755,
        [Description("kbps12_8")]
        kbps12_8 = 756,
        [Description("kbps14_2")]
        kbps14_2 = 757,
        [Description("kbps16_0")]
        kbps16_0 = 758,
        [Description("kbps17_7")]
        kbps17_7 = 759,
        [Description("kbps19_7")]
        kbps19_7 = 760,
        [Description("kbps22_2")]
        kbps22_2 = 761,
        [Description("kbps24_9")]
        kbps24_9 = 762,
        [Description("kbps28_4")]
        kbps28_4 = 763,
        [Description("kbps32_2")]
        kbps32_2 = 764,
        [Description("kbps8_3")]
        kbps8_3 = 765,
        [Description("kbps9_1")]
        kbps9_1 = 766,
        /// <summary>
        /// none shares None's 507 and differs from it only in case.
        /// </summary>
        none = None,
        /// <summary>
        /// v01 to v12 name V01 to V12 and so share F1 to F12. v13 at 767 is not an alias and is
        /// neither 13 nor 18.
        /// </summary>
        v01 = V01,
        v02 = V02,
        v03 = V03,
        v04 = V04,
        v05 = V05,
        v06 = V06,
        v07 = V07,
        v08 = V08,
        v09 = V09,
        v10 = V10,
        v11 = V11,
        v12 = V12,
        [Description("v13")]
        v13 = 767,
        [Description("vf6")]
        vf6 = 768,
        [Description("vfBQ")]
        vfBQ = 769,
        [Description("vfLow")]
        vfLow = 770,
        [Description("vfSpeechStandard")]
        vfSpeechStandard = 771,
        /// <summary>
        /// x05 to x11 take 772 to 784, one after another.
        /// </summary>
        [Description("x05")]
        x05 = 772,
        [Description("x055")]
        x055 = 773,
        [Description("x06")]
        x06 = 774,
        [Description("x065")]
        x065 = 775,
        [Description("x07")]
        x07 = 776,
        [Description("x075")]
        x075 = 777,
        [Description("x08")]
        x08 = 778,
        [Description("x085")]
        x085 = 779,
        [Description("x09")]
        x09 = 780,
        [Description("x095")]
        x095 = 781,
        [Description("x10")]
        x10 = 782,
        [Description("x105")]
        x105 = 783,
        [Description("x11")]
        x11 = 784,
        /// <summary>
        /// The names written in non-Latin script hold 785 to 789. ToString and Enum.Parse use them
        /// exactly as written, so any stored text from them has to keep those characters.
        /// </summary>
        [Description("档位6")]
        档位6 = 785,
        [Description("比率17_2kbps")]
        比率17_2kbps = 786,
        [Description("比率23_23kbps")]
        比率23_23kbps = 787,
        [Description("比率6")]
        比率6 = 788,
        [Description("高质量43KB")]
        高质量43KB = 789,
        /// <summary>
        /// Ａ to Ｘ are full-width letters, different characters from the ASCII ones. C at 113 and Ｃ
        /// at 792 are different members, and Enum.Parse("C") returns the former.
        /// </summary>
        [Description("Ａ")]
        Ａ = 790,
        [Description("Ｂ")]
        Ｂ = 791,
        [Description("Ｃ")]
        Ｃ = 792,
        [Description("Ｄ")]
        Ｄ = 793,
        [Description("Ｅ")]
        Ｅ = 794,
        [Description("Ｗ")]
        Ｗ = 795,
        [Description("Ｘ")]
        Ｘ = 796,
        /// <summary>
        /// Factor10K (797) and LQ_40 (798) end the list. Factor10K equals neither Factor10 nor
        /// Factor_10, both of which are 10, and 798 is the highest value in the type.
        /// </summary>
        [Description("Factor10K")]
        Factor10K = 797,
        [Description("LQ_40")]
        LQ_40 = 798
    }
}
