using Quaneno.Util;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// 讀取result
    /// </summary>
    public class ConfigureFileResult
    {
        /// <summary>
        /// Configure過程的錯誤碼
        /// </summary>
        public ConfigureFileErrorCode   ConfigureFileErrorCode  { get; }

        /// <summary>
        /// Configure建立的物件
        /// </summary>
        public IConfigureFile           ConfigureFile           { get; }

        /// <summary>
        /// ConfigureFile 的訊息
        /// </summary>
        public string                   Message                 => ConfigureFileErrorCode.GetDescription();

        /// <summary>
        /// 讀取是否成功
        /// </summary>
        public bool                     IsReadOk                => ConfigureFileErrorCode == ConfigureFileErrorCode.NO_ERROR;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="configureFile"></param>
        internal ConfigureFileResult(IConfigureFile configureFile) => ConfigureFile  = configureFile;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="configureFileErrorCode"></param>
        internal ConfigureFileResult(ConfigureFileErrorCode configureFileErrorCode) : this(null) => ConfigureFileErrorCode = configureFileErrorCode;
    }
}
