using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Each value is in tenths of a percent. For example, -95 means -9.5% and 100 means +10%. The
    /// range is -100 to 100 in steps of 5. There is no UNKNOWN member, and NoChange is 0.
    /// </summary>
    public enum TrimOffset
    {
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
        [Description("- 1.0%")]
        Negative10 = -10,
        [Description("- 0.5%")]
        Negative05 = -5,
        [Description("+ 0%")]
        NoChange = 0,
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
    }
}
