/*
 * Lists optimizer levels from +3 to -3, with display text for each.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum OptimizerType
    {
        /// <summary>
        /// Values rise as the displayed level falls: Positive3 is 0, the +0 default is 3 and
        /// Negative3 is 6.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        [Description("+3 Sharp")]
        Positive3 = 0,
        [Description("+2")]
        Positive2 = 1,
        [Description("+1")]
        Positive1 = 2,
        [Description("+0 Default")]
        Positive0 = 3,
        [Description("-1")]
        Negative1 = 4,
        [Description("-2")]
        Negative2 = 5,
        [Description("-3 Original")]
        Negative3 = 6
    }
}
