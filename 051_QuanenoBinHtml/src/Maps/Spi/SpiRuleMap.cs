/*
 * Relabels the PlaySpeed display item as "MIDI Sample Rate" for the SPI layout and adds no
 * internal or non-internal rules.
 */
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
namespace Quaneno.Bin.Html.Maps.Spi
{
    class SpiRuleMap : AbstractRuleMap
    {
        #region Private Methods
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PlaySpeed, new ChangeOpName("MIDI Sample Rate"));
        }

        protected override void InternalItem(IConfig config)
        { 
        }

        protected override void NonInternalItem(IConfig config)
        {
        }
        #endregion 
    }
}
