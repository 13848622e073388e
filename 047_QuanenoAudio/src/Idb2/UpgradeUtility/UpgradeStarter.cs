/*
 * Heads the upgrade chain as version 1.0; its own upgrade step leaves the data unchanged.
 */
using System;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal class UpgradeStarter:UpgradeAssistance
    {
        public UpgradeStarter(Version upgraderVersion):base(upgraderVersion)
        {
        }

        protected override void UpgradeDetail()
        {
        }
    }
}
