namespace Quaneno.Assembly.Linker.Core
{
    /// <summary>
    /// Source of output bytes.
    /// </summary>
    internal interface IGetByteable
    {
        /// <summary>
        /// cannot remove. because it may change after calling getbuffer!
        /// </summary>
        byte[] GetBytes(ILinkerErrorCollect ec);

        string Name { get; }
    }
}
