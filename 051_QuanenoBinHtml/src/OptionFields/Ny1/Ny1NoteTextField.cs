using Quaneno.Bin.Core;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.OptionFields.Ny1
{
    /// <summary>
    /// NY1 與 NY1-2 需要版權聲明
    /// </summary>
    internal class Ny1NoteTextField : NoteTextField
    {
        public Ny1NoteTextField(ConfigData config) : base(config)
        {

        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            // Returns the same sentence for every bin file. The config passed to the constructor
            // plays no part in the text.
            return
                "If there is a copyright infringement of content or program algorithm while manufacturing this device by Quaneno Technology Co. Ltd, the customer/client shall assume all responsibilities and liabilities.";
        }
    }
}
