/*
 * Matrix pin pairs with explicit values and no labels: 0 and 1 join VDD with IO1 and IO2, then IO3
 * (2–5) and IO4 (6–9) each join OKY1, OKY2, IO1 and IO2 in that order.
 */
namespace Quaneno.Bin.Core.Options
{
    public enum MatrixSentenceType
    {
        Matrix_VDD_IO1 = 0,
        Matrix_VDD_IO2 = 1,
        Matrix_IO3_OKY1 = 2,
        Matrix_IO3_OKY2 = 3,
        Matrix_IO3_IO1 = 4,
        Matrix_IO3_IO2 = 5,
        Matrix_IO4_OKY1 = 6,
        Matrix_IO4_OKY2 = 7,
        Matrix_IO4_IO1 = 8,
        Matrix_IO4_IO2 = 9,
        // Further values that the tools use.
        ModeSwitch_Pin6And8 = 10,
        /// <summary>
        /// The undescribed members continue from 10 to 29; reversed pairs such as Pin6_Pin8 (26)
        /// and Pin8_Pin6 (27) are distinct values, so pin order matters.
        /// </summary>
        ModeSwitch_Pin8And6 = 11,
        Pin00_43 = 12,
        Pin00_4G = 13,
        Pin10_43 = 14,
        Pin10_45 = 15,
        Pin10_4G = 16,
        Pin10_Pin6 = 17,
        Pin10_Pin8 = 18,
        Pin11_43 = 19,
        Pin11_45 = 20,
        Pin11_4G = 21,
        Pin1_Pin6 = 22,
        Pin1_Pin8 = 23,
        Pin2_Pin6 = 24,
        Pin2_Pin8 = 25,
        Pin6_Pin8 = 26,
        Pin8_Pin6 = 27,
        PinG0_43 = 28,
        PinG0_4G = 29,
    }

}
