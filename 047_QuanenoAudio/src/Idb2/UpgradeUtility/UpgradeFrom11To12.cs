/*
 * Its UpgradeDetail does nothing, so the step only rewrites the metadata version number.
 */
using System;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal class UpgradeFrom11To12 : UpgradeAssistance
    {
        public UpgradeFrom11To12(Version upgraderVersion) : base(upgraderVersion)
        {
        }

        protected override void UpgradeDetail()
        {
        }
    }
}
