/*
 * Overrides GetToolName with a fixed prefix string for the document title; the config is only
 * passed to the base class.
 */
using Quaneno.Bin.Html.Core.ProjectOption;

namespace Quaneno.Bin.Html.Core.OptionFields.Ny2
{
    internal class Ny2DocTitleField : DocTitleField
    {
        public Ny2DocTitleField(IConfigImp config)
            : base(config)
        {
        }
        protected override string GetToolName()
        {
            return "Q-Tone -- ";
        }
    }
}
