using System.Resources;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 版本
    /// </summary>
    internal class AssemblyInfo
    {
        /// <summary>
        /// 主要版本號
        /// </summary>
        public const string Major = "1";
        /// <summary>
        /// 次要版本號
        /// </summary>
        public const string Minor = "00";
        /// <summary>
        /// 建置版本號
        /// </summary>
        public const string Build = "0";
        /// <summary>
        /// 修改版版本號
        /// </summary>
        public const string Revision = "728";
        /// <summary>
        /// 主版本
        /// </summary>
        public const string MainVersion = "1.00";
        /// <summary>
        /// 完整版本
        /// </summary>
        public const string FullVersion = "1.00.0.728";
        /// <summary>
        /// 產品名稱
        /// </summary>
        public const string Product = "Quaneno.Quick-IO.Core";
        /// <summary>
        /// 產品具體描述
        /// </summary>
        public const string Description = "Quaneno Quick-IO Library";
        /// <summary>
        /// 單位
        /// </summary>
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
