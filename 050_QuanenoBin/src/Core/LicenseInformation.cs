/*
 * A read-only view over a given license list that only this assembly can create.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    public class LicenseInformation : System.Collections.ObjectModel.ReadOnlyCollection<QuanenoLicense>
    {
        internal LicenseInformation(IList<QuanenoLicense> list) : base(list) { }
    }
}
