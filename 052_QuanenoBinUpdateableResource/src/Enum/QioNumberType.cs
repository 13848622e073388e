namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    /// <summary>
    /// QIO number definition
    /// </summary>
    public enum QioNumberType
    {
        /// <summary>
        /// QIO value
        /// </summary>
        [Description("0")]
        Q0 = 0,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("1")]
        Q1 = 1,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("2")]
        Q2 = 2,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("3")]
        Q3 = 3,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("4")]
        Q4 = 4,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("5")]
        Q5 = 5,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("6")]
        Q6 = 6,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("7")]
        Q7 = 7,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("8")]
        Q8 = 8,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("9")]
        Q9 = 9,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("10")]
        Q10 = 10,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("11")]
        Q11 = 11,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("12")]
        Q12 = 12,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("13")]
        Q13 = 13,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("14")]
        Q14 = 14,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("15")]
        Q15 = 15,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("16")]
        Q16 = 16,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("20")]
        Q20 = 17,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("24")]
        Q24 = 18,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("28")]
        Q28 = 19,

        /// <summary>
        /// QIO value
        /// </summary>
        [Description("32")]
        Q32 = 20
    }
}
