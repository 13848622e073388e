namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// The value counts up from 0 in declaration order and carries no Description label.
    /// </summary>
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
        Matrix_IO4_IO2 = 9
    }

}
