/*
 * A section entry that also remembers the sentence mode and step table it was read from. It
 * returns both through GetExtOption as typed results built from the enum and its integer cast, and
 * gives null for any other extension item.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Html.Core.BinWarp
{
    class StepItem : SectionItem
    {
        private readonly SentencesModeType _mode;
        private readonly StepTableType _tableType;
        public StepItem(Quaneno.Bin.Core.IOption sect, SentencesModeType mode, StepTableType tableType)
            :base(sect)
        {
            _mode = mode;
            _tableType = tableType;
        }
        public override IResult GetExtOption(ExtOptionItem option)
        {
            switch (option)
            {
                case ExtOptionItem.SentenceMode:
                    return new TypeResult<SentencesModeType>(_mode, (int)_mode, "");
                case ExtOptionItem.StepTableType:
                    return new TypeResult<StepTableType>(_tableType, (int)_tableType, "");
                default:
                    return null;
            }
        }
    }
}
