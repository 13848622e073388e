using System.IO;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 文件系统
    /// </summary>
    interface IFsService
    {
        /// <summary>
        /// 如果不存在该目录，则创建
        /// 如果操作成功或目录存在则退出
        /// </summary>
        void CreateDirectory(string path);

        /// <summary>
        /// 复制文件
        /// </summary>
        void FileCopy(string sourceFileName, string destFileName, bool overwrite);

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        bool FileExist(string filename);

        /// <summary>
        /// 替换目标文件
        /// </summary>
        void MoveOrReplaceFile(string sourceFileName, string destFileName);

        /// <summary>
        /// 安全创建文件
        /// </summary>
        Stream SafeCreateAndOpenFile(string fileName, out string actualFileName);
    }
}
