namespace Quaneno.QCode.Compiler.IntelliSense
{
    partial class DefaultKeywordInfoProvider : AbstractKeywordInfoProvider
    {
    }
}
