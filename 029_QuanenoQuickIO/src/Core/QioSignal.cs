/*
 * Lists the 32 IO signals of a project in order, so the underlying values run from 0 for Q1 to 31
 * for Q32. Each member's Description attribute gives the text to display for it.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// One IO signal (channel) of a project, Q1 to Q32.
    /// </summary>
    public enum QioSignal
    {
        /// <summary>
        /// Code that reads the Description attribute gets this text; the member's position, not its
        /// name, decides its numeric value.
        /// </summary>
        [Description("Q1")]
        Q1,
        [Description("Q2")]
        Q2,
        [Description("Q3")]
        Q3,
        [Description("Q4")]
        Q4,
        [Description("Q5")]
        Q5,
        [Description("Q6")]
        Q6,
        [Description("Q7")]
        Q7,
        [Description("Q8")]
        Q8,
        [Description("Q9")]
        Q9,
        [Description("Q10")]
        Q10,
        [Description("Q11")]
        Q11,
        [Description("Q12")]
        Q12,
        [Description("Q13")]
        Q13,
        [Description("Q14")]
        Q14,
        [Description("Q15")]
        Q15,
        [Description("Q16")]
        Q16,
        [Description("Q17")]
        Q17,
        [Description("Q18")]
        Q18,
        [Description("Q19")]
        Q19,
        [Description("Q20")]
        Q20,
        [Description("Q21")]
        Q21,
        [Description("Q22")]
        Q22,
        [Description("Q23")]
        Q23,
        [Description("Q24")]
        Q24,
        [Description("Q25")]
        Q25,
        [Description("Q26")]
        Q26,
        [Description("Q27")]
        Q27,
        [Description("Q28")]
        Q28,
        [Description("Q29")]
        Q29,
        [Description("Q30")]
        Q30,
        [Description("Q31")]
        Q31,
        /// <summary>
        /// Adding, removing or reordering members changes the numbers of every member after that
        /// point.
        /// </summary>
        [Description("Q32")]
        Q32
    }
}
