/*
 * Shows Yes or No for rolling-code support. Any exception thrown while reading the flag is
 * reported as No, so the field still produces text.
 */
using BI = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    /// <summary>
    /// Support Rolling Code表示
    /// </summary>
    internal class SupportRollingCode : AbstractProjectOption
    {
        public SupportRollingCode(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            try
            {
                return binfile.IsSupportRollingCode ? "Yes" : "No";
            }
            catch
            {
                return "No";
            }
        }
    }

}
