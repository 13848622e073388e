/*
 * Option holder with a color order and a list of LED data values that starts with one entry, 7.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.UpdateableResource.Data.Option.LedStrip
{
    public class SyncPlayOption
    {
        public List<int> LedDataList { get; set; } = new List<int>() { 7 };

        public ActionEncodingColorOrder ColorOrder { get; set; }
    }
}
