namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Message numbers of the file and value checks that are reported under a name.
    /// </summary>
    internal static class MessageId
    {
        public const int InvalidExpression = 2;
        public const int InvalidValue = 103;
        public const int FileNotFound = 402;
        public const int FilesOverMax = 403;
        public const int InvalidMusicIndex = 404;
        public const int InvalidFileArgument = 409;
        public const int SameSectionLabel = 104;
        public const int InvalidAnnouncements = 406;
    }

    /// <summary>
    /// Message numbers of the pin and statement checks that are reported under a name.
    /// </summary>
    internal static class ErrorId
    {
        public const int InvalidValue = 103;
        public const int InvalidStatement = 105;
        public const int UnknownKeyWord = 106;
        public const int RespectiveWordExpected = 107;
        public const int PinHasDefine = 506;
    }
}
