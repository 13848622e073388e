/*
 * Shows Yes or No for rolling-code support; any exception raised while reading the flag from the
 * binary file counts as No.
 */
namespace Quaneno.Bin.Html.ProjectOption
{
    internal class SupportRollingCode : AbstractProjectOption
    {
        public SupportRollingCode(ConfigData config)
            : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            try
            {
                if (binfile.IsSupportRollingCode)
                {
                    return "Yes";
                }

                return "No";
            }
            catch
            {
                return "No";
            }
        }
    }
}
