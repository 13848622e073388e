namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// 表示MDB文件的一个词粞
    /// </summary>
    interface IQCodeMdbFileEntry
    {
        /// <summary>
        /// 相对路径
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// 词粞名
        /// </summary>
        string Label { get; }
    }
}
