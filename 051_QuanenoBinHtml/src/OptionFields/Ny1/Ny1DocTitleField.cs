/*
 * Supplies the fixed tool-name prefix that DocTitleField puts in front of the document title.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.OptionFields.Ny1
{
    class Ny1DocTitleField : DocTitleField
    {
        public Ny1DocTitleField(ConfigData config) : base(config)
        {
        }

        protected override string GetToolName()
        {
            return "Q-Light -- ";
        }
    }
}
