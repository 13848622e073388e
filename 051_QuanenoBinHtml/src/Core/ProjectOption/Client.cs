/*
 * Shows the bin file's client value as the field text.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    internal class Client : AbstractProjectOption
    {
        public Client(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            // A null or empty client yields a single space rather than an empty string.
            if (string.IsNullOrEmpty(binfile.Client))
            {
                return " ";
            }
            else
            {
                return binfile.Client;
            }
        }
    }
}
