namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    /// <summary>
    /// Marker for the per-family project option classes held by ProjectConfig.Option.
    /// </summary>
    public interface IProjectOption
    {
    }
}
