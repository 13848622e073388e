/*
 * Runs the metadata upgrade as a chain of four upgraders from 1.0 to 1.3, with the starter holding
 * the file and the target version; the second overload hands the upgrade of the metadata model to
 * IdbMetaDataUpgrader.
 */
using System;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal class UpgradeHelper
    {
        public static void Upgrade(Idb2XmlFile idb2File, Version latestVersion)
        {
            // Each upgrader is built with the version it produces.
            UpgradeAssistance starter = new UpgradeStarter(new Version(1, 0));
            UpgradeAssistance upgradeFrom10To11 = new UpgradeFrom10To11(new Version(1, 1));
            UpgradeAssistance upgradeFrom11To12 = new UpgradeFrom11To12(new Version(1, 2));
            UpgradeAssistance upgradeFrom12To13 = new UpgradeFrom12To13(new Version(1, 3));

            // Only the starter receives the file and the target version.
            starter.ProvideMetaDataNeedToUpgrade(idb2File);
            starter.SetCurrentVersion(latestVersion);

            starter.SetNextUpgrader(upgradeFrom10To11);
            upgradeFrom10To11.SetNextUpgrader(upgradeFrom11To12);
            upgradeFrom11To12.SetNextUpgrader(upgradeFrom12To13);
            // A null next upgrader ends the chain after 1.3.
            upgradeFrom12To13.SetNextUpgrader(null);

            starter.Upgrade();
        }

        /// <summary>
        /// The same upgrade for the serialized bank model of InstrumentDataBase.
        /// </summary>
        public static void Upgrade(MetaData.IdbMetaData metaData, Version latestVersion)
        {
            IdbMetaDataUpgrader.Upgrade(metaData, latestVersion);
        }
    }
}
