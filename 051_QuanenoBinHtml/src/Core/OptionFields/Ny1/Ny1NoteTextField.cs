/*
 * Supplies a fixed liability notice as the note text. GetText ignores both the config and the bin
 * file, so every project gets the same note, and the config is only handed to the base class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.ProjectOption;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny1
{
    internal class Ny1NoteTextField : NoteTextField
    {
        public Ny1NoteTextField(IConfigImp config)
            : base(config)
        {
        }
        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            return "If there is a copyright infringement of content or program algorithm" +
                                            " while manufacturing this device by Quaneno" +
                                            " Technology Co. Ltd, the customer/client shall" +
                                            " assume all responsibilities and liabilities.";
        }
    }
}
