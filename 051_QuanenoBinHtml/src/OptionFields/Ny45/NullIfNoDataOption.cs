/*
 * Shows an option unchanged, but hides the column header and id until at least one row has
 * produced non-empty text. The header check therefore depends on GetOption having been called for
 * the rows first.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    /// <summary>
    /// 如果表格中的所有內部選項都是「沒有數值」那麼不顯示表格欄位
    /// </summary>
    internal class NullIfNoDataOption : TableColumn
    {
        /// <summary>
        /// Once any row has text, this becomes true and stays true for the life of the instance.
        /// </summary>
        private bool _hasValue;
        public NullIfNoDataOption(OptionItem option) : base(option)
        {
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetOption(option);

            // Null results and empty text leave the flag untouched.
            if (result != null && !string.IsNullOrEmpty(result.GetText()))
            {
                _hasValue = true;
            }

            return result;
        }

        public override string GetName()
        {
            // An empty name and id are returned together while no row has had a value.
            return _hasValue ? base.GetName() : string.Empty;
        }

        public override string GetId()
        {
            return _hasValue ? base.GetId() : string.Empty;
        }
    }
}
