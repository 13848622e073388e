using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny45
{
    /// <summary>
    /// A column driven by an extended option. EnableColumnIfOptionExist turns the column on once
    /// any target has the option. After that, rows without it show "-", and the header and id are
    /// empty while the column stays off.
    /// </summary>
    internal class VirtualTableColumn : TableColumn
    {
        private readonly ExtOptionItem extOption;

        public VirtualTableColumn(ExtOptionItem option)
        {
            this.extOption = option;
        }

        public override void EnableColumnIfOptionExist(IGetOptionable target)
        {
            // The flag is only ever set here, never cleared, so a single target with the option
            // enables the column for all rows.
            if (target.GetExtOption(extOption) != null)
                EnableColumn = true;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult result = target.GetExtOption(extOption);
            if (result == null && this.EnableColumn)
            {
                // The "-" placeholder is used only once the column is enabled. Before that a
                // missing option stays null.
                return new GeneralResult("-", 0);
            }
            return result;
        }

        public override string GetName()
        {
            // Header name and id depend on the same flag, so both appear or both stay empty.
            if (EnableColumn)
                return base.GetName();
            return string.Empty;
        }

        public override string GetId()
        {
            if (EnableColumn)
                return base.GetId();
            return string.Empty;
        }
    }
}
