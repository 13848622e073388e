/*
 * Reads what one TELTENIX compiler install supports. The lib/properties file is loaded on first
 * use and kept. GetSupportIcBody takes the IC map from that file and patches it for older
 * versions, or falls back to a preset list chosen by version when there is no map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.Tools
{
    /// <summary>
    /// Reads one TELTENIX compiler install; members other than Installed throw when the tool is not
    /// installed.
    /// </summary>
    public class DALSAFEN_TELTENIX_Installation
    {
        DALSAFEN.IcBodyListXmlFile icXmlFile;
        IToolInfo info;

        public DALSAFEN_TELTENIX_Installation(IToolInfo info)
        {
            this.info = info;
        }

        /// <summary>
        /// Looks the install up through ToolInfoManager; a null result makes Installed false.
        /// </summary>
        public DALSAFEN_TELTENIX_Installation()
            : this(ToolInfoManager.GetInfo(ToolId.DALSAFEN_TELTENIX))
        {
        }

        public string ExecutableName
        {
            get
            {
                return info.ExecutableName;
            }
        }

        public ToolId Id
        {
            get
            {
                return info.Id;
            }
        }

        public string InstallDir
        {
            get
            {
                return info.InstallDir;
            }
        }

        public bool Installed
        {
            get { return info != null; }
        }

        public ToolFunction[] GetSuportFunction()
        {
            LoadIcXmlFile();
            // Returns an empty array, not null, when no properties file is loaded, including when
            // info is null.
            if (icXmlFile == null)
            {
                return new ToolFunction[0];
            }
            else
            {
                return icXmlFile.FuncList.ToArray();
            }
        }

        public SortedDictionary<MaskRomId, IcSupportSituation> GetSupportIcBody()
        {
            // With no install the result is an empty map rather than the preset list.
            if (info == null)
            {
                return new SortedDictionary<MaskRomId, IcSupportSituation>();
            }
            SortedDictionary<MaskRomId, IcSupportSituation> map = null;
            LoadIcXmlFile();

            if (icXmlFile != null)
            {
                map = icXmlFile.GetIcMap();
            }
            // A null map, whether from no properties file or from GetIcMap, selects the preset
            // list for info.Version.
            if (map == null)
            {
                return DALSAFEN.DALSAFEN_TELTENIX_SupportList.GetSupportIcBodyFromPresetList(info.Version);
            }
            else
            {
                DALSAFEN.DALSAFEN_TELTENIX_SupportList.PatchOldVersion(map, info.Version);
                return map;
            }

        }

        void LoadIcXmlFile()
        {
            if (info == null)
            {
                return;
            }
            // TELTENIX ships the properties file from 1.20 on; older versions return no functions and
            // use the preset list.
            if (icXmlFile == null && info.Version.CompareTo(1, 20) >= 0)
            {
                // A null load leaves icXmlFile null, so the next call tries again.
                icXmlFile = DALSAFEN.IcBodyListXmlFile.Load(Path.Combine(InstallDir, "lib", "properties"));
            }
        }

    }
}
