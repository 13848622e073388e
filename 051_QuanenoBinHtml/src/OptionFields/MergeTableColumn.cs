/*
 * Table column that combines two switch options and shows whichever one is set. The base column is
 * built on option1, so the merge logic lives only in the overridden enable check and GetOption.
 * The enable check can set EnableColumn to true but never clears it.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields
{
    class MergeTableColumn : TableColumn
    {
        private readonly OptionItem option1;
        private readonly OptionItem option2;

        public MergeTableColumn(OptionItem option1, OptionItem option2) : base(option1)
        {
            this.option1 = option1;
            this.option2 = option2;
        }

        public override void EnableColumnIfOptionExist(IGetOptionable target)
        {
            if (target.GetOption(option1) != null)
            {
                EnableColumn = true;
            }
            else if (target.GetOption(option2) != null)
            {
                EnableColumn = true;
            }
        }

        /// <summary>
        /// Order of choice: option1 if enabled, then option2 if enabled, then any non-null option1
        /// or option2 result, then "-" while the column is on. A result that is not a SwitchType
        /// result counts as missing.
        /// </summary>
        protected override IResult GetOption(IGetOptionable target)
        {
            var result1 = target.GetOption(option1) as ITypeResult<Core.Options.SwitchType>;
            var result2 = target.GetOption(option2) as ITypeResult<Core.Options.SwitchType>;
            if (ToBoolean(result1))
            {
                return result1;
            }
            if (ToBoolean(result2))
            {
                return result2;
            }
            if (result1 != null)
            {
                return result1;
            }
            if (result2 != null)
            {
                return result2;
            }
            if (EnableColumn)
            {
                return new DefaultOptionResult();
            }
            return null;
        }

        private bool ToBoolean(ITypeResult<Core.Options.SwitchType> result)
        {
            return result != null && result.Value == Core.Options.SwitchType.Enable;
        }
    }
}
