/*
 * Table column that hides its header until data appears. GetOption records whether any row had
 * non-empty text, and GetName and GetId return empty strings until then. The flag is never reset,
 * so rows must be fetched before the name and id are read.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny45
{
    using Quaneno.Bin.Core;

    internal class NullIfNoDataOption : TableColumn
    {
        private readonly OptionItem _option;
        private bool _hasValue = false;

        public NullIfNoDataOption(OptionItem option)
        {
            this._option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            var result = target.GetOption(this._option);
            if (result != null && !string.IsNullOrEmpty(result.GetText()))
                this._hasValue = true;
            return result;
        }

        public override string GetName()
        {
            if (this._hasValue)
                return base.GetName();
            return string.Empty;
        }

        public override string GetId()
        {
            if (this._hasValue)
                return base.GetId();
            return string.Empty;
        }
    }
}
