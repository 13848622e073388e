/*
 * Option holder that carries only a color order for single-string output.
 */
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.Data.Option.LedStrip
{
    public class SingleStringOption
    {
        public ActionEncodingColorOrder ColorOrder { get; set; }
    }
}
