using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// None is 0, and the feedback paths follow as 1 to 7 by declaration order.
    /// </summary>
    public enum InternalFeedbackType
    {
        [Description("No Internal Feedback")]
        None,
        [Description("OKY Internal Feedback To OKY")]
        OKY1_To_OKY1,
        [Description("OKY Internal Feedback To IO1")]
        OKY1_To_IO1,
        [Description("OKY Internal Feedback To IO2")]
        OKY1_To_IO2,
        [Description("OKY1 Internal Feedback To OKY2")]
        OKY1_To_OKY2,
        [Description("IO1 Internal Feedback To OKY")]
        IO1_To_OKY1,
        [Description("IO2 Internal Feedback To OKY")]
        IO2_To_OKY1,
        [Description("OKY2 Internal Feedback To OKY1")]
        OKY2_To_OKY1,
    }
}
