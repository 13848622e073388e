/*
 * Upgrades an Idb2XmlFile's version through a chain of upgraders. Before Upgrade is called, the
 * caller must supply the metadata and the target version, or the version check dereferences null.
 * Each link runs its step and stamps its own Major.Minor only while the metadata's Major.Minor is
 * below the target, then passes the same metadata and target to the next link. For example, with
 * metadata at 1.0, a target of 1.2, and links built with 1.1 then 1.2, the version moves 1.0 to
 * 1.1 to 1.2.
 */
using System;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal abstract class UpgradeAssistance
    {
        private readonly Version _upgraderVersion;

        protected UpgradeAssistance NextUpgrader;

        protected Idb2XmlFile MetaData;

        protected Version CurrentLatestVersion;


        protected UpgradeAssistance(Version upgraderVersion)
        {
            _upgraderVersion = upgraderVersion;
        }

        public void SetNextUpgrader(UpgradeAssistance upgrade)
        {
            NextUpgrader = upgrade;
        }

        public void ProvideMetaDataNeedToUpgrade(Idb2XmlFile metaData)
        {
            MetaData = metaData;
        }

        public void SetCurrentVersion(Version version)
        {
            CurrentLatestVersion = version;
        }

        public void Upgrade()
        {
            if (CheckIfNeedNextUpgrade())
            {
                UpgradeDetail();
                ChangeMetaDataVersion();
            }

            HandOverToNextUpgrader();
        }

        protected bool CheckIfNeedNextUpgrade()
        {
            // Only the metadata's Major and Minor are compared, against the full target version.
            return new Version(MetaData.Version.Major, MetaData.Version.Minor) < CurrentLatestVersion;
        }

        protected void HandOverToNextUpgrader()
        {
            if (NextUpgrader == null)
            {
                return;
            }

            this.NextUpgrader.ProvideMetaDataNeedToUpgrade(MetaData);
            this.NextUpgrader.SetCurrentVersion(CurrentLatestVersion);
            NextUpgrader.Upgrade();
        }

        protected abstract void UpgradeDetail();

        private void ChangeMetaDataVersion()
        {
            this.MetaData.Version = new Version(this._upgraderVersion.Major, this._upgraderVersion.Minor);
        }
    }
}
