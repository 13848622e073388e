/*
 * Always yields empty text. It is built with a null config, and its GetText ignores both
 * arguments.
 */
namespace Quaneno.Bin.Html.Core.ProjectOption
{
    /// <summary>
    /// 特に何も表示しない：選択肢
    /// </summary>
    internal class NullOption : AbstractProjectOption
    {
        public NullOption() : base(null)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return string.Empty;
        }
    }

}
