namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// Numbers of the build log texts in Resource/Messages.xml.
    /// </summary>
    public enum QCodeMessageCodes
    {
        BeginBuildProject = 1001,
        BuildSuccessMessage = 1002,
        BuildFailedMessage = 1003,
        RamUsageSummary = 1004,
        NoRamUseage = 1005,
    }

    /// <summary>
    /// Numbers of the texts about files the tools write, in Resource/Messages.xml.
    /// </summary>
    public enum ToolsMessageCode
    {
        BinHasBeCreatd = 1101,
    }

    /// <summary>
    /// Numbers of the find and replace texts in Resource/Messages.xml.
    /// </summary>
    public enum QuanenoMessageCode
    {
        NotFoundText = 1201,
        ReplaceAllCompleted = 1202,
    }

    /// <summary>
    /// Numbers of the file error texts in Resource/Messages.xml.
    /// </summary>
    public enum MessageErrorString
    {
        UnvalidSpiFile = 1301,
    }
}
