namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 消息提供器
    /// </summary>
    interface IMessageProvider
    {
        /// <summary>
        /// 获取错误信息
        /// </summary>
        string GetMessage(QCodeErrorId errorId);

        /// <summary>
        /// 获取警告信息
        /// </summary>
        string GetMessage(QCodeWarningId warningId);

        /// <summary>
        /// 获取指定的Info信息
        /// </summary>
        string GetMessage(QCodeInfoId infoId);

        /// <summary>
        /// 获取指定的Log信息
        /// </summary>
        string GetMessage(QCodeLogId logId);


        /// <summary>
        /// Message text for converter information ids.
        /// </summary>
        string GetMessage(QCodeConvInfoId qcId);
    }
}
