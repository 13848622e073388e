namespace Quaneno.Mp3Like.Core.Enums
{
    /// <summary>
    /// Ways a configuration can be downloaded. Unknow is the zero value.
    /// </summary>
    public enum ConfigDownloadType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknow,
        /// <summary>
        /// Romter
        /// </summary>
        Romter,
        /// <summary>
        /// FDB
        /// </summary>
        Fdb,
        /// <summary>
        /// NxProgrammer
        /// </summary>
        NxProgrammer
    }
}
