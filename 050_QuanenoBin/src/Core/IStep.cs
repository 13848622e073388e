namespace Quaneno.Bin.Core
{
    /// <summary>
    /// One step of a sentence (step) table in a bin file.
    /// </summary>
    public interface IStep
    {
    }
}
