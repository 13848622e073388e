namespace Quaneno.QTone.Core
{
    /// <summary>
    /// The option set of a project (NY2Option for the NY2 series).
    /// </summary>
    public interface IOption
    {
    }
}
