namespace Quaneno.SpiEncoder.Core
{
    class AssemblyInfo
    {
        /// <summary>
        /// 主版號（重大改版才會調整）
        /// </summary>
        public const string Major = "2";

        /// <summary>
        /// 次版號（支援度調整/相容性調整）
        /// </summary>
        public const string Minor = "14";
      
        /// <summary>
        /// 修補版號（Bug修復/需求修改）
        /// </summary>
        public const string Build = "00";

        /// <summary>
        /// 變更版號（初始為日期年+月+日，當日依序更新）
        /// </summary>
        public const string Revision = "2013";

        /// <summary>
        /// 主要外部版號（給客戶看的）
        /// </summary>
        public const string MainVersion = Major + "." + Minor;
    
        /// <summary>
        /// 完整外部版號（給客戶看的）
        /// </summary>
        public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;

        /// <summary>
        /// 產品名稱
        /// </summary>
        public const string Product = "Quaneno.SpiEncoder.Core";

        /// <summary>
        /// 版本描述
        /// </summary>
        public const string Description = "Quaneno SPI_Encoder Library";

        /// <summary>
        /// 公司
        /// </summary>
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
