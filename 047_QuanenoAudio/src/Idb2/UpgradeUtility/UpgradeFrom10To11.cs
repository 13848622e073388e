/*
 * Upgrade step with an empty UpgradeDetail, so running it only stamps its version onto the
 * metadata.
 */
using System;
using Quaneno.Core;
using Version = System.Version;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal class UpgradeFrom10To11 : UpgradeAssistance
    {
        public UpgradeFrom10To11(Version upgraderVersion) : base(upgraderVersion)
        {
        }

        protected override void UpgradeDetail()
        {
        }
    }
}
