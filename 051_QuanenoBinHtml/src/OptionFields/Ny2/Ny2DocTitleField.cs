/*
 * Supplies the fixed tool-name prefix that DocTitleField puts in front of the document title.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.ProjectOption;

namespace Quaneno.Bin.Html.OptionFields.Ny2
{
    class Ny2DocTitleField : DocTitleField
    {
        public Ny2DocTitleField(ConfigData config) : base(config)
        {
        }

        protected override string GetToolName()
        {
            return "Q-Tone -- ";
        }
    }
}
