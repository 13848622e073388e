/*
 * Reports the protocol name of the key-table entry at codeIdx, read from the bin file's
 * NY9US01_KeyTable extended option; the target is not consulted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.OptionFields
{
    class NY9UP02A_IrProtocol : AbstractOptionField
    {
        private readonly int codeIdx;

        public NY9UP02A_IrProtocol(int codeIdx)
        {
            this.codeIdx = codeIdx;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            ITypeResult<List<NY9US_IrProtocolWrap>> option = binfile.GetExtOption(ExtOptionItem.NY9US01_KeyTable) as ITypeResult<List<NY9US_IrProtocolWrap>>;
            if (option == null)
            {
                return null;
            }

            var value = option.Value;
            if (value == null || value.Count <= codeIdx)
            {
                return null;
            }
            // Only the entry's Name is used, as the text of a TypeResult<int> built with two zero
            // arguments.
            return new TypeResult<int>(0, 0, value[codeIdx].Name);
        }
    }

}
