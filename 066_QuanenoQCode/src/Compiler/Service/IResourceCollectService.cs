using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 资源搜集
    /// </summary>
    interface IResourceCollectService
    {

        /// <summary>
        /// 搜集指定资源
        /// </summary>
        /// <param name="sourceFilePaths">源文件路径</param>
        IDictionary<string,string> CollectFrom(string sourceFilePaths);
    }
}
