using System.Collections.Generic;

using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// 代表一个MDB文件
    /// </summary>
    internal interface IQCodeMdbFile
    {
        /// <summary>
        /// 文件包含的词条
        /// </summary>
        Dictionary<string, IQCodeMdbFileEntry> Entries { get; }

        /// <summary>
        /// 文件名
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// 内部文件名
        /// </summary>
        string InternalFileName { get; set; }

        /// <summary>
        /// 文件出现的位置
        /// </summary>
        ITextLocation Location { get; set; }

        /// <summary>
        /// 获得指定词粞的值，若不存在，返回null
        /// </summary>
        IQCodeMdbFileEntry this[string key] { get; set; }
    
        /// <summary>
        /// 尝试获取key值
        /// </summary>
        IQCodeMdbFileEntry TryGetValue(string key);
    }
}
