/*
 * Lists trim offsets from -10% to +10% in 0.5% steps, stored in tenths of a percent, each with a
 * signed Description; Default and None sit just outside that range, and many alias families follow
 * that name the same numbers with other prefixes. The aliases carry no Description, and .NET does
 * not fix which name ToString returns for a number that several names share.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TrimOffset
{
    /// <summary>
    /// The value is the offset in tenths of a percent: Negative100 is -100 for -10%, Negative05 is
    /// -5 for -0.5%.
    /// </summary>
    [Description("- 10%")]
    Negative100 = -100,

    [Description("- 9.5%")]
    Negative95 = -95,

    [Description("- 9.0%")]
    Negative90 = -90,

    [Description("- 8.5%")]
    Negative85 = -85,

    [Description("- 8.0%")]
    Negative80 = -80,

    [Description("- 7.5%")]
    Negative75 = -75,

    [Description("- 7.0%")]
    Negative70 = -70,

    [Description("- 6.5%")]
    Negative65 = -65,

    [Description("- 6.0%")]
    Negative60 = -60,

    [Description("- 5.5%")]
    Negative55 = -55,

    [Description("- 5.0%")]
    Negative50 = -50,

    [Description("- 4.5%")]
    Negative45 = -45,

    [Description("- 4.0%")]
    Negative40 = -40,

    [Description("- 3.5%")]
    Negative35 = -35,

    [Description("- 3.0%")]
    Negative30 = -30,

    [Description("- 2.5%")]
    Negative25 = -25,

    [Description("- 2.0%")]
    Negative20 = -20,

    [Description("- 1.5%")]
    Negative15 = -15,

    /// <summary>
    /// Neighbouring members differ by 5, that is 0.5%, so a value in between, such as 7, has no
    /// name.
    /// </summary>
    [Description("- 1.0%")]
    Negative10 = -10,

    [Description("- 0.5%")]
    Negative05 = -5,

    /// <summary>
    /// NoChange is 0, so the default value, N0, P0, Offset_0, Zero and _0 all read as no change.
    /// </summary>
    [Description("+ 0%")]
    NoChange = 0,

    /// <summary>
    /// Positive05 is 5, the smallest step above zero; each positive member has a negative twin of
    /// the same size.
    /// </summary>
    [Description("+ 0.5%")]
    Positive05 = 5,

    [Description("+ 1.0%")]
    Positive10 = 10,

    [Description("+ 1.5%")]
    Positive15 = 15,

    [Description("+ 2.0%")]
    Positive20 = 20,

    [Description("+ 2.5%")]
    Positive25 = 25,

    [Description("+ 3.0%")]
    Positive30 = 30,

    [Description("+ 3.5%")]
    Positive35 = 35,

    [Description("+ 4.0%")]
    Positive40 = 40,

    [Description("+ 4.5%")]
    Positive45 = 45,

    [Description("+ 5.0%")]
    Positive50 = 50,

    [Description("+ 5.5%")]
    Positive55 = 55,

    [Description("+ 6.0%")]
    Positive60 = 60,

    [Description("+ 6.5%")]
    Positive65 = 65,

    [Description("+ 7.0%")]
    Positive70 = 70,

    [Description("+ 7.5%")]
    Positive75 = 75,

    [Description("+ 8.0%")]
    Positive80 = 80,

    [Description("+ 8.5%")]
    Positive85 = 85,

    [Description("+ 9.0%")]
    Positive90 = 90,

    [Description("+ 9.5%")]
    Positive95 = 95,

    [Description("+ 10%")]
    Positive100 = 100,
    // Further values that the tools use.
    Default = 101,
    /// <summary>
    /// Default is 101 and None is 102, one and two past Positive100, so a check for the range -100
    /// to 100 leaves both out.
    /// </summary>
    None = 102,
    // Other names of the values above.
    Minus10 = Negative10,
    /// <summary>
    /// Minus names count in tenths like the values, Minus5 being -5 and Minus100 being -100; there
    /// is no Minus0.
    /// </summary>
    Minus100 = Negative100,
    Minus15 = Negative15,
    Minus20 = Negative20,
    Minus25 = Negative25,
    Minus30 = Negative30,
    Minus35 = Negative35,
    Minus40 = Negative40,
    Minus45 = Negative45,
    Minus5 = Negative05,
    Minus50 = Negative50,
    Minus55 = Negative55,
    Minus60 = Negative60,
    Minus65 = Negative65,
    Minus70 = Negative70,
    Minus75 = Negative75,
    Minus80 = Negative80,
    Minus85 = Negative85,
    Minus90 = Negative90,
    Minus95 = Negative95,
    N0 = NoChange,
    /// <summary>
    /// N names are negative apart from N0, which is NoChange: N10 is -10, N95 is -95.
    /// </summary>
    N10 = Negative10,
    N100 = Negative100,
    N15 = Negative15,
    N20 = Negative20,
    N25 = Negative25,
    N30 = Negative30,
    N35 = Negative35,
    N40 = Negative40,
    N45 = Negative45,
    N5 = Negative05,
    N50 = Negative50,
    N55 = Negative55,
    N60 = Negative60,
    N65 = Negative65,
    N70 = Negative70,
    N75 = Negative75,
    N80 = Negative80,
    N85 = Negative85,
    N90 = Negative90,
    N95 = Negative95,
    /// <summary>
    /// NegativePercent names also use tenths despite the word percent: NegativePercent10 is -10,
    /// which is -1.0%.
    /// </summary>
    NegativePercent10 = Negative10,
    NegativePercent100 = Negative100,
    NegativePercent15 = Negative15,
    NegativePercent20 = Negative20,
    NegativePercent25 = Negative25,
    NegativePercent30 = Negative30,
    NegativePercent35 = Negative35,
    NegativePercent40 = Negative40,
    NegativePercent45 = Negative45,
    NegativePercent5 = Negative05,
    NegativePercent50 = Negative50,
    NegativePercent55 = Negative55,
    NegativePercent60 = Negative60,
    NegativePercent65 = Negative65,
    NegativePercent70 = Negative70,
    NegativePercent75 = Negative75,
    NegativePercent80 = Negative80,
    NegativePercent85 = Negative85,
    NegativePercent90 = Negative90,
    NegativePercent95 = Negative95,
    /// <summary>
    /// Offset_ names are zero or positive and Offset_Negative_ names are negative: Offset_50 is 50
    /// and Offset_Negative_50 is -50.
    /// </summary>
    Offset_0 = NoChange,
    Offset_10 = Positive10,
    Offset_100 = Positive100,
    Offset_15 = Positive15,
    Offset_20 = Positive20,
    Offset_25 = Positive25,
    Offset_30 = Positive30,
    Offset_35 = Positive35,
    Offset_40 = Positive40,
    Offset_45 = Positive45,
    Offset_5 = Positive05,
    Offset_50 = Positive50,
    Offset_55 = Positive55,
    Offset_60 = Positive60,
    Offset_65 = Positive65,
    Offset_70 = Positive70,
    Offset_75 = Positive75,
    Offset_80 = Positive80,
    Offset_85 = Positive85,
    Offset_90 = Positive90,
    Offset_95 = Positive95,
    /// <summary>
    /// Offset_Negative_ has no zero member; Offset_0 covers that number.
    /// </summary>
    Offset_Negative_10 = Negative10,
    Offset_Negative_100 = Negative100,
    Offset_Negative_15 = Negative15,
    Offset_Negative_20 = Negative20,
    Offset_Negative_25 = Negative25,
    Offset_Negative_30 = Negative30,
    Offset_Negative_35 = Negative35,
    Offset_Negative_40 = Negative40,
    Offset_Negative_45 = Negative45,
    Offset_Negative_5 = Negative05,
    Offset_Negative_50 = Negative50,
    Offset_Negative_55 = Negative55,
    Offset_Negative_60 = Negative60,
    Offset_Negative_65 = Negative65,
    Offset_Negative_70 = Negative70,
    Offset_Negative_75 = Negative75,
    Offset_Negative_80 = Negative80,
    Offset_Negative_85 = Negative85,
    Offset_Negative_90 = Negative90,
    Offset_Negative_95 = Negative95,
    /// <summary>
    /// P names mirror the N names on the positive side, P5 being 5 and P100 being 100, with P0 as
    /// NoChange.
    /// </summary>
    P0 = NoChange,
    P10 = Positive10,
    P100 = Positive100,
    P15 = Positive15,
    P20 = Positive20,
    P25 = Positive25,
    P30 = Positive30,
    P35 = Positive35,
    P40 = Positive40,
    P45 = Positive45,
    P5 = Positive05,
    P50 = Positive50,
    P55 = Positive55,
    P60 = Positive60,
    P65 = Positive65,
    P70 = Positive70,
    P75 = Positive75,
    P80 = Positive80,
    P85 = Positive85,
    P90 = Positive90,
    P95 = Positive95,
    /// <summary>
    /// Plus names likewise run from Plus5 at 5 to Plus100 at 100.
    /// </summary>
    Plus10 = Positive10,
    Plus100 = Positive100,
    Plus15 = Positive15,
    Plus20 = Positive20,
    Plus25 = Positive25,
    Plus30 = Positive30,
    Plus35 = Positive35,
    Plus40 = Positive40,
    Plus45 = Positive45,
    Plus5 = Positive05,
    Plus50 = Positive50,
    Plus55 = Positive55,
    Plus60 = Positive60,
    Plus65 = Positive65,
    Plus70 = Positive70,
    Plus75 = Positive75,
    Plus80 = Positive80,
    Plus85 = Positive85,
    Plus90 = Positive90,
    Plus95 = Positive95,
    /// <summary>
    /// PositivePercent names use tenths too, so PositivePercent10 is 10, that is +1.0%.
    /// </summary>
    PositivePercent10 = Positive10,
    PositivePercent100 = Positive100,
    PositivePercent15 = Positive15,
    PositivePercent20 = Positive20,
    PositivePercent25 = Positive25,
    PositivePercent30 = Positive30,
    PositivePercent35 = Positive35,
    PositivePercent40 = Positive40,
    PositivePercent45 = Positive45,
    PositivePercent5 = Positive05,
    PositivePercent50 = Positive50,
    PositivePercent55 = Positive55,
    PositivePercent60 = Positive60,
    PositivePercent65 = Positive65,
    PositivePercent70 = Positive70,
    PositivePercent75 = Positive75,
    PositivePercent80 = Positive80,
    PositivePercent85 = Positive85,
    PositivePercent90 = Positive90,
    PositivePercent95 = Positive95,
    /// <summary>
    /// Trim_ names cover only the negative side and grow as the cut grows: Trim_805 is -5, Trim_81
    /// is -10, Trim_85 is -50 and Trim_90 is -100.
    /// </summary>
    Trim_805 = Negative05,
    Trim_81 = Negative10,
    Trim_815 = Negative15,
    Trim_82 = Negative20,
    Trim_825 = Negative25,
    Trim_83 = Negative30,
    Trim_835 = Negative35,
    Trim_84 = Negative40,
    Trim_845 = Negative45,
    Trim_85 = Negative50,
    Trim_855 = Negative55,
    Trim_86 = Negative60,
    Trim_865 = Negative65,
    Trim_87 = Negative70,
    Trim_875 = Negative75,
    Trim_88 = Negative80,
    Trim_885 = Negative85,
    Trim_89 = Negative90,
    Trim_895 = Negative95,
    Trim_90 = Negative100,
    Zero = NoChange,
    /// <summary>
    /// The underscore names cover zero and the positive side only, each named by its value, _5
    /// being 5 and _100 being 100; Enum.Parse also reads a digit string such as "5" as that number.
    /// </summary>
    _0 = NoChange,
    _10 = Positive10,
    _100 = Positive100,
    _15 = Positive15,
    _20 = Positive20,
    _25 = Positive25,
    _30 = Positive30,
    _35 = Positive35,
    _40 = Positive40,
    _45 = Positive45,
    _5 = Positive05,
    _50 = Positive50,
    _55 = Positive55,
    _60 = Positive60,
    _65 = Positive65,
    _70 = Positive70,
    _75 = Positive75,
    _80 = Positive80,
    _85 = Positive85,
    _90 = Positive90,
    _95 = Positive95,
}
