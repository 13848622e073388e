/*
 * Finds the vendor-id record whose regex matches a name, reading the VID resource on first use.
 */
using Quaneno.TagGenerator.Properties;
using Quaneno.TagGenerator.Utils;

namespace Quaneno.TagGenerator
{
    public class VIDManager
    {
        private static IDInfoReader IDInfos { get; set; }

        public static VIDInfo GetVID(string name)
        {
            if (IDInfos == null)
            {
                IDInfos = new IDInfoReader();
                IDInfos.LoadXml(Properties.Resources.VID);
            }
            // Returns the first match in Items order, or null when none matches.
            foreach (var item in IDInfos.Items)
            {
                if (item.Regx.IsMatch(name)) return item;
            }
            return null;
        }
    }
}
