/*
 * Gives the NY3 document title a fixed "Q-Speech -- " tool-name prefix whatever the configuration,
 * for the base title field to use.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny3
{
    using Quaneno.Bin.Html.Core.ProjectOption;

    internal class Ny3DocTitleField : DocTitleField
    {
        public Ny3DocTitleField(IConfigImp config)
            : base(config)
        {
        }

        protected override string GetToolName()
        {
            return "Q-Speech -- ";
        }
    }
}
