using System;

namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// 事件類型
    /// </summary>
    [Flags]
    public enum EventTypes
    {
        /// <summary>
        /// 無事件
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Message事件
        /// </summary>
        Message = 0x0001,

        /// <summary>
        /// Error 事件
        /// </summary>
        Error = 0x0002,

        /// <summary>
        /// Warning 事件
        /// </summary>
        Warning = 0x0004,

        /// <summary>
        /// BuildStarted 事件
        /// </summary>
        BuildStarted = 0x0008,

        /// <summary>
        /// BuildFinished 事件
        /// </summary>
        BuildFinished = 0x0010,

        /// <summary>
        /// 項目開始編譯事件
        /// </summary>
        ProjectStarted = 0x0020,

        /// <summary>
        /// 項目編譯結束事件
        /// </summary>
        ProjectFinished = 0x0040,

        /// <summary>
        /// Target開始編譯事件
        /// </summary>
        TargetStarted = 0x0080,

        /// <summary>
        /// Target編譯結束事件
        /// </summary>
        TargetFinished = 0x0100,

        /// <summary>
        /// Task開始編譯事件
        /// </summary>
        TaskStarted = 0x0200,

        /// <summary>
        /// Task編譯結束事件
        /// </summary>
        TaskFinished = 0x0400,

        /// <summary>
        /// Custom Event
        /// </summary>
        Custom = 0x0800,

        /// <summary>
        /// Unknown事件
        /// </summary>
        Unknown = 0x1000,

        /// <summary>
        /// Progress事件
        /// </summary>
        Progress = 0x2000,

        /// <summary>
        /// All of the events
        /// </summary>
        All = (Message | Error | Warning | BuildStarted | BuildFinished | ProjectStarted | ProjectFinished | TargetStarted | TargetFinished | TaskStarted | TaskFinished | Custom | Unknown | Progress)
    }
}
