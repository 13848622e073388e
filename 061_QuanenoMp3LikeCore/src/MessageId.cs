namespace Quaneno.Mp3Like.Core
{
    /// <summary>
    /// Named keys of MessageDictionary.
    /// </summary>
    public static class MessageId
    {
        /// <summary>
        /// {0}: the file or setting whose tool version does not fit the project.
        /// </summary>
        public const int BinFileVersionWrongFromProject = 41;
    }
}
