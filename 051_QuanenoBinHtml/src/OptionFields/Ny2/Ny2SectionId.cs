/*
 * Builds a section ID from a type letter and a two-digit hex index. For example, type 1 with index
 * 10 gives "M0A", and any other type gives "V0A".
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class Ny2SectionId : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            IResult typeId = target.GetOption(OptionItem.SectionTypeIndex);
            IResult index = target.GetOption(OptionItem.SectionIndex);
            char c;
            // The mapping is the reverse of the type test in Ny1SectionIndexColumn. Here 1 means
            // 'M' and every other value means 'V'.
            if (typeId.GetValue() == 1)
                c = 'M';
            else
                c = 'V';
            // Both option results are kept in the MultiResult. Indexes above 0xFF print with more
            // than two digits.
            return new MultiResult($"{c}{index.GetValue():X2}", typeId, index);
        }
    }
}
