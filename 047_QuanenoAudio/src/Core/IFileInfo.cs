namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Information chunk of a Quaneno audio file.
    /// </summary>
    public interface IFileInfo
    {
    }
}
