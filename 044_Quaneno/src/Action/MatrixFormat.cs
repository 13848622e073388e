namespace Quaneno.Action
{
    /// <summary>
    /// Layout variants available for matrix output.
    /// </summary>
    public enum MatrixFormat
    {
        Type1,
        Type2,
        Type3,
        Type4
    }
}
