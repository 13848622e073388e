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

namespace Quaneno.QCode.Wpf
{
    /// <summary>
    /// Numbers of the editor's warning texts in Resource/Messages.xml.
    /// </summary>
    public enum MessageCode
    {
        Warning_QFID_Disabled = 1601,
        QFID_No_Enable = 1602,
        Warning_NoAvailableIOForFunction = 1603,
        IxbeZoMelodyDatabaseLoadError = 1604,
        PortChanged = 1613,
    }

    /// <summary>
    /// Numbers of the PWM IO texts in Resource/Messages.xml.
    /// </summary>
    public enum MessageEnum
    {
        ACTION_MARK_MISSING = 1605,
    }

    /// <summary>
    /// Numbers of the LED strip and touch key texts in Resource/Messages.xml.
    /// </summary>
    public enum MessageId
    {
        M0116 = 116,
        M0119 = 119,
        Debounce = 1606,
        DetectTime = 1607,
    }

    /// <summary>
    /// Numbers of the converter texts in Resource/Messages.xml.
    /// </summary>
    public enum MessageID
    {
        M0072_非法的路徑 = 72,
    }

    /// <summary>
    /// Numbers of the action option texts in Resource/Messages.xml.
    /// </summary>
    public enum Messages
    {
        超过60Hz后有部分频率取整_请查看三角波可设定帧率一览表 = 1608,
    }

    /// <summary>
    /// Numbers of the action signal and pin function texts in Resource/Messages.xml.
    /// </summary>
    public static class Message
    {
        public enum Code
        {
            PWM_Msg_23 = 1609,
        }

        public enum ID
        {
            MESSAGE_R_12 = 1610,
            MESSAGE_R_32 = 1611,
            MESSAGE_R_62 = 1612,
        }
    }
}
