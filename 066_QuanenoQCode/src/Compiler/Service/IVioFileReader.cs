using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// vio文件读取器
    /// vio文件只有特定的固化本体可以读取
    /// </summary>
    public interface IVioFileReader
    {
        /// <summary>
        /// 读取指定的文件
        /// </summary>
        VioFileReadResult Read(string filename);

        /// <summary>
        /// 检查ＶＩＯ文件
        /// </summary>
        bool CheckVioFile(string filename);
    }
}
