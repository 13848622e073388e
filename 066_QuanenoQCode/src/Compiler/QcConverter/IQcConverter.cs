namespace Quaneno.QCode.Compiler.QcConverter
{
    /// <summary>
    /// QCode 转换器
    /// </summary>
    interface IQcConverter
    {
        /// <summary>
        /// Runs a conversion with the given settings and returns its result.
        /// </summary>
        QcConvertResult Convert(IQcConvertConfig config);
    }
}
