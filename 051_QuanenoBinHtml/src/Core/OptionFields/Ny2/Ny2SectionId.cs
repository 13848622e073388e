/*
 * Builds a section id from two target options: 'M' when the soft-control value is 1 and 'V'
 * otherwise, then the id as two uppercase hex digits. Control 1 with id 5 gives "M05".
 */
using System;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class Ny2SectionId : TableColumn
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            IResult ctrl = target.GetOption(OptionItem.Ny2VoiceSoftCtrl);
            IResult idResult = target.GetOption(OptionItem.Ny2IdInSoftRom0);

            char idchar = default(char);
            if (ctrl.GetValue() == 1)
                idchar = 'M';
            else
                idchar = 'V';

            // Both option results stay attached to the text in the MultiResult.
            return new MultiResult(
                String.Format("{0}{1:X2}",
                    idchar,
                    idResult.GetValue()),
                ctrl, idResult);
        }
    }
}
