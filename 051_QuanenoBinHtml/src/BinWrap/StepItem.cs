/*
 * StepItem is a SectionItem that also carries a sentence mode and a step table type, both fixed at
 * construction.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.BinWrap
{
    class StepItem : SectionItem
    {
        private readonly SentencesModeType _mode;
        private readonly StepTableType _tableType;

        public StepItem(IOption sect, SentencesModeType mode, StepTableType tableType) : base(sect)
        {
            _mode = mode;
            _tableType = tableType;
        }

        /// <summary>
        /// Each value is returned with its enum value as the integer code and an empty string. Any
        /// other item gives null.
        /// </summary>
        public override IResult GetExtOption(ExtOptionItem option)
        {
            switch (option)
            {
                case ExtOptionItem.SentenceMode:
                    return new TypeResult<SentencesModeType>(_mode, (int)_mode, "");
                case ExtOptionItem.StepTableType:
                    return new TypeResult<StepTableType>(_tableType, (int)_tableType, "");
            }

            return null;
        }
    }
}
