using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 查找用户文件
    /// </summary>
    public interface IFindUserFileService
    {
        /// <summary>
        /// 查找文件，返回文件绝对路径值
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        string FindUserFile(string filename);
    }
}
