namespace Quaneno.Bin.Core
{
    /// <summary>
    /// zh-TW : Rolling code 緩衝區的介面。
    /// en-US : Interface of rolling code buffer.
    /// </summary>
    public interface IRollingCodeBuffer
    {
        /// <summary>
        /// zh-TW : 不含有 rolling code 的硬體的檢查碼。
        /// en-US : hardware checksum without rolling code
        /// </summary>
        int HardwareChecksumWithoutRollingCode { get; }

        /// <summary>
        /// zh-TW : 使用 rolling  code 計算檢查碼。
        /// en-US : Calcualte checksum with rollingCode
        /// </summary>
        int CalculateChecksumWithRollingCode(int rolliingCode);
    }
}
