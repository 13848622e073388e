/*
 * Lists the settings for a noise filter's equalizer optimizer as named integer values. Positive3
 * through Negative3 take 0 to 6, and UNKNOWN takes -1. These first eight members carry a
 * System.ComponentModel Description attribute whose display text differs from the identifier, such
 * as "+3 Sharp" for Positive3 or "-3 Original" for Negative3. The names added after them take
 * their own values from 7 upward, each with a Description that repeats the name. The exceptions
 * are aliases set equal to an earlier member, which therefore share its value: Optimizer0 through
 * Optimizer6 map one to one onto Positive3 through Negative3, so Optimizer3 equals Positive0 at 3,
 * and Minus_1, Plus_0 and Plus_1 repeat Minus1, Plus0 and Plus1. These aliases carry no
 * Description attribute of their own, so reading one from an alias's field finds none, even though
 * its value matches a member that has one.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// ノイズフィルタの等化器最適設定列挙型です。
    /// </summary>
    public enum NoiseFilterEqOptimizerType
    {
        /// <summary>
        /// 不明な設定であることを表します。
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// +3（シャープ）であることを表します。
        /// </summary>
        [Description("+3 Sharp")]
        Positive3 = 0,
        /// <summary>
        /// +2であることを表します。
        /// </summary>
        [Description("+2")]
        Positive2 = 1,
        /// <summary>
        /// +1であることを表します。
        /// </summary>
        [Description("+1")]
        Positive1 = 2,
        /// <summary>
        /// +0であることを表します。
        /// </summary>
        [Description("+0")]
        Positive0 = 3,
        /// <summary>
        /// -1であることを表します。
        /// </summary>
        [Description("-1")]
        Negative1 = 4,
        /// <summary>
        /// -2であることを表します。
        /// </summary>
        [Description("-2")]
        Negative2 = 5,
        /// <summary>
        /// -3（オリジナル）であることを表します。
        /// </summary>
        [Description("-3 Original")]
        Negative3 = 6,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Agentum</summary>
        [Description("Agentum")]
        Agentum = 7,
        /// <summary>AggressiveCutOff</summary>
        [Description("AggressiveCutOff")]
        AggressiveCutOff = 8,
        /// <summary>AggressiveWeakEQ</summary>
        [Description("AggressiveWeakEQ")]
        AggressiveWeakEQ = 9,
        /// <summary>AllHigh</summary>
        [Description("AllHigh")]
        AllHigh = 10,
        /// <summary>AllLow</summary>
        [Description("AllLow")]
        AllLow = 11,
        /// <summary>Auto</summary>
        [Description("Auto")]
        Auto = 12,
        /// <summary>BND500_2600</summary>
        [Description("BND500_2600")]
        BND500_2600 = 13,
        /// <summary>Best</summary>
        [Description("Best")]
        Best = 14,
        /// <summary>Blunt__1_0</summary>
        [Description("Blunt__1_0")]
        Blunt__1_0 = 15,
        /// <summary>Blunt__2_0</summary>
        [Description("Blunt__2_0")]
        Blunt__2_0 = 16,
        /// <summary>Blunt__3_0</summary>
        [Description("Blunt__3_0")]
        Blunt__3_0 = 17,
        /// <summary>CEIGEN_4000_ED</summary>
        [Description("CEIGEN_4000_ED")]
        CEIGEN_4000_ED = 18,
        /// <summary>CEIGEN_7500_ED</summary>
        [Description("CEIGEN_7500_ED")]
        CEIGEN_7500_ED = 19,
        /// <summary>CEIGEN_8000_ED</summary>
        [Description("CEIGEN_8000_ED")]
        CEIGEN_8000_ED = 20,
        /// <summary>CEIGEN_GAIN_2000_ED</summary>
        [Description("CEIGEN_GAIN_2000_ED")]
        CEIGEN_GAIN_2000_ED = 21,
        /// <summary>CEIGEN_GAIN_3300_ED</summary>
        [Description("CEIGEN_GAIN_3300_ED")]
        CEIGEN_GAIN_3300_ED = 22,
        /// <summary>C_Optimizer</summary>
        [Description("C_Optimizer")]
        C_Optimizer = 23,
        /// <summary>DRL10_NFoff</summary>
        [Description("DRL10_NFoff")]
        DRL10_NFoff = 24,
        /// <summary>Default</summary>
        [Description("Default")]
        Default = 25,
        /// <summary>Disable</summary>
        [Description("Disable")]
        Disable = 26,
        /// <summary>EqOptimize_IO</summary>
        [Description("EqOptimize_IO")]
        EqOptimize_IO = 27,
        /// <summary>EqOptimize_IV1</summary>
        [Description("EqOptimize_IV1")]
        EqOptimize_IV1 = 28,
        /// <summary>EqOptimize_IV2</summary>
        [Description("EqOptimize_IV2")]
        EqOptimize_IV2 = 29,
        /// <summary>EqOptimize_PSO_IO</summary>
        [Description("EqOptimize_PSO_IO")]
        EqOptimize_PSO_IO = 30,
        /// <summary>EqOptimize_PSO_IV1</summary>
        [Description("EqOptimize_PSO_IV1")]
        EqOptimize_PSO_IV1 = 31,
        /// <summary>EqOptimize_PSO_IV2</summary>
        [Description("EqOptimize_PSO_IV2")]
        EqOptimize_PSO_IV2 = 32,
        /// <summary>EqOptimizer3</summary>
        [Description("EqOptimizer3")]
        EqOptimizer3 = 33,
        /// <summary>Equal0</summary>
        [Description("Equal0")]
        Equal0 = 34,
        /// <summary>Extreme</summary>
        [Description("Extreme")]
        Extreme = 35,
        /// <summary>Invalid</summary>
        [Description("Invalid")]
        Invalid = 36,
        /// <summary>LPF5100</summary>
        [Description("LPF5100")]
        LPF5100 = 37,
        /// <summary>LatestDefault</summary>
        [Description("LatestDefault")]
        LatestDefault = 38,
        /// <summary>Level03</summary>
        [Description("Level03")]
        Level03 = 39,
        /// <summary>Level1</summary>
        [Description("Level1")]
        Level1 = 40,
        /// <summary>Level2</summary>
        [Description("Level2")]
        Level2 = 41,
        /// <summary>Level3</summary>
        [Description("Level3")]
        Level3 = 42,
        /// <summary>Level4</summary>
        [Description("Level4")]
        Level4 = 43,
        /// <summary>Level5</summary>
        [Description("Level5")]
        Level5 = 44,
        /// <summary>Level6</summary>
        [Description("Level6")]
        Level6 = 45,
        /// <summary>Level7</summary>
        [Description("Level7")]
        Level7 = 46,
        /// <summary>LevelDefault3rd</summary>
        [Description("LevelDefault3rd")]
        LevelDefault3rd = 47,
        /// <summary>Light</summary>
        [Description("Light")]
        Light = 48,
        /// <summary>Max1Pass</summary>
        [Description("Max1Pass")]
        Max1Pass = 49,
        /// <summary>MediumCpuConsumption</summary>
        [Description("MediumCpuConsumption")]
        MediumCpuConsumption = 50,
        /// <summary>Minus1</summary>
        [Description("Minus1")]
        Minus1 = 51,
        /// <summary>Minus1Sharp</summary>
        [Description("Minus1Sharp")]
        Minus1Sharp = 52,
        /// <summary>Minus2Sharp</summary>
        [Description("Minus2Sharp")]
        Minus2Sharp = 53,
        /// <summary>Minus4Sharp</summary>
        [Description("Minus4Sharp")]
        Minus4Sharp = 54,
        /// <summary>Minus6Sharp</summary>
        [Description("Minus6Sharp")]
        Minus6Sharp = 55,
        /// <summary>MinusOne</summary>
        [Description("MinusOne")]
        MinusOne = 56,
        /// <summary>MinusTwo</summary>
        [Description("MinusTwo")]
        MinusTwo = 57,
        /// <summary>Another name for Minus1.</summary>
        Minus_1 = Minus1,
        /// <summary>ModerateCutOff</summary>
        [Description("ModerateCutOff")]
        ModerateCutOff = 58,
        /// <summary>NA</summary>
        [Description("NA")]
        NA = 59,
        /// <summary>NY</summary>
        [Description("NY")]
        NY = 60,
        /// <summary>NoOptimize</summary>
        [Description("NoOptimize")]
        NoOptimize = 61,
        /// <summary>NonClipingWeakEQ</summary>
        [Description("NonClipingWeakEQ")]
        NonClipingWeakEQ = 62,
        /// <summary>NonCutOff</summary>
        [Description("NonCutOff")]
        NonCutOff = 63,
        /// <summary>None</summary>
        [Description("None")]
        None = 64,
        /// <summary>Normal</summary>
        [Description("Normal")]
        Normal = 65,
        /// <summary>Optimization3</summary>
        [Description("Optimization3")]
        Optimization3 = 66,
        /// <summary>Optimize3</summary>
        [Description("Optimize3")]
        Optimize3 = 67,
        /// <summary>Optimizer</summary>
        [Description("Optimizer")]
        Optimizer = 68,
        /// <summary>Optimizer0</summary>
        Optimizer0 = Positive3,
        /// <summary>Optimizer1</summary>
        Optimizer1 = Positive2,
        /// <summary>Optimizer2</summary>
        Optimizer2 = Positive1,
        /// <summary>Optimizer3</summary>
        Optimizer3 = Positive0,
        /// <summary>Optimizer4</summary>
        Optimizer4 = Negative1,
        /// <summary>Optimizer5</summary>
        Optimizer5 = Negative2,
        /// <summary>Optimizer6</summary>
        Optimizer6 = Negative3,
        /// <summary>PARAMETER_3ポイントとアタックとスロープの6ポイントの周波数</summary>
        [Description("PARAMETER_3ポイントとアタックとスロープの6ポイントの周波数")]
        PARAMETER_3ポイントとアタックとスロープの6ポイントの周波数 = 76,
        /// <summary>Pass</summary>
        [Description("Pass")]
        Pass = 77,
        /// <summary>PerducedPass</summary>
        [Description("PerducedPass")]
        PerducedPass = 78,
        /// <summary>Plus0</summary>
        [Description("Plus0")]
        Plus0 = 79,
        /// <summary>Plus1</summary>
        [Description("Plus1")]
        Plus1 = 80,
        /// <summary>Plus1Smooth</summary>
        [Description("Plus1Smooth")]
        Plus1Smooth = 81,
        /// <summary>Plus7Smooth</summary>
        [Description("Plus7Smooth")]
        Plus7Smooth = 82,
        /// <summary>PlusOne</summary>
        [Description("PlusOne")]
        PlusOne = 83,
        /// <summary>Another name for Plus0.</summary>
        Plus_0 = Plus0,
        /// <summary>Another name for Plus1.</summary>
        Plus_1 = Plus1,
        /// <summary>Reserve</summary>
        [Description("Reserve")]
        Reserve = 84,
        /// <summary>RomInvertPhase</summary>
        [Description("RomInvertPhase")]
        RomInvertPhase = 85,
        /// <summary>SS1800_2200</summary>
        [Description("SS1800_2200")]
        SS1800_2200 = 86,
        /// <summary>SS2400_3400</summary>
        [Description("SS2400_3400")]
        SS2400_3400 = 87,
        /// <summary>SS2400_6000</summary>
        [Description("SS2400_6000")]
        SS2400_6000 = 88,
        /// <summary>SS3600_6000</summary>
        [Description("SS3600_6000")]
        SS3600_6000 = 89,
        /// <summary>SS800_1100</summary>
        [Description("SS800_1100")]
        SS800_1100 = 90,
        /// <summary>STD3</summary>
        [Description("STD3")]
        STD3 = 91,
        /// <summary>Selection1</summary>
        [Description("Selection1")]
        Selection1 = 92,
        /// <summary>Sensinst</summary>
        [Description("Sensinst")]
        Sensinst = 93,
        /// <summary>ShapeLoop</summary>
        [Description("ShapeLoop")]
        ShapeLoop = 94,
        /// <summary>Sharp</summary>
        [Description("Sharp")]
        Sharp = 95,
        /// <summary>Sharp1</summary>
        [Description("Sharp1")]
        Sharp1 = 96,
        /// <summary>Sharp_1_0</summary>
        [Description("Sharp_1_0")]
        Sharp_1_0 = 97,
        /// <summary>Sharp_2_0</summary>
        [Description("Sharp_2_0")]
        Sharp_2_0 = 98,
        /// <summary>Sharp_3_0</summary>
        [Description("Sharp_3_0")]
        Sharp_3_0 = 99,
        /// <summary>Slightly</summary>
        [Description("Slightly")]
        Slightly = 100,
        /// <summary>Smooth</summary>
        [Description("Smooth")]
        Smooth = 101,
        /// <summary>Smooth1</summary>
        [Description("Smooth1")]
        Smooth1 = 102,
        /// <summary>SpecialAgentum</summary>
        [Description("SpecialAgentum")]
        SpecialAgentum = 103,
        /// <summary>SpecialPass</summary>
        [Description("SpecialPass")]
        SpecialPass = 104,
        /// <summary>SpecialPass2</summary>
        [Description("SpecialPass2")]
        SpecialPass2 = 105,
        /// <summary>SpecialPass3</summary>
        [Description("SpecialPass3")]
        SpecialPass3 = 106,
        /// <summary>Standard</summary>
        [Description("Standard")]
        Standard = 107,
        /// <summary>Strong</summary>
        [Description("Strong")]
        Strong = 108,
        /// <summary>Stronger</summary>
        [Description("Stronger")]
        Stronger = 109,
        /// <summary>T2_Optimizer</summary>
        [Description("T2_Optimizer")]
        T2_Optimizer = 110,
        /// <summary>T4_Optimizer</summary>
        [Description("T4_Optimizer")]
        T4_Optimizer = 111,
        /// <summary>TMax1Pass</summary>
        [Description("TMax1Pass")]
        TMax1Pass = 112,
        /// <summary>Type0</summary>
        [Description("Type0")]
        Type0 = 113,
        /// <summary>Type1</summary>
        [Description("Type1")]
        Type1 = 114,
        /// <summary>Type2</summary>
        [Description("Type2")]
        Type2 = 115,
        /// <summary>Type3</summary>
        [Description("Type3")]
        Type3 = 116,
        /// <summary>Type4</summary>
        [Description("Type4")]
        Type4 = 117,
        /// <summary>Type5</summary>
        [Description("Type5")]
        Type5 = 118,
        /// <summary>Type6</summary>
        [Description("Type6")]
        Type6 = 119,
        /// <summary>UncontrolledCutOff</summary>
        [Description("UncontrolledCutOff")]
        UncontrolledCutOff = 120,
        /// <summary>UncontrolledWeakEQ</summary>
        [Description("UncontrolledWeakEQ")]
        UncontrolledWeakEQ = 121,
        /// <summary>Undefined</summary>
        [Description("Undefined")]
        Undefined = 122,
        /// <summary>Weak</summary>
        [Description("Weak")]
        Weak = 123,
        /// <summary>Weaker</summary>
        [Description("Weaker")]
        Weaker = 124,
        /// <summary>Weakest</summary>
        [Description("Weakest")]
        Weakest = 125,
        /// <summary>WithoutPass</summary>
        [Description("WithoutPass")]
        WithoutPass = 126,
        /// <summary>Zero</summary>
        [Description("Zero")]
        Zero = 127,
        /// <summary>dB35</summary>
        [Description("dB35")]
        dB35 = 128,
        /// <summary>パラメーターのアタックとスロープの三つ点のFrequency</summary>
        [Description("パラメーターのアタックとスロープの三つ点のFrequency")]
        パラメーターのアタックとスロープの三つ点のFrequency = 129,
        /// <summary>
        /// No takes 130, one above the member at 129, which makes it the largest value here. A
        /// member appended after it needs a value no other member uses. Otherwise it becomes one
        /// more name for an existing value, as Plus_0 is for Plus0. In that case, converting the
        /// number back to a name may yield either name.
        /// </summary>
        [Description("No")]
        No = 130
    }
}
