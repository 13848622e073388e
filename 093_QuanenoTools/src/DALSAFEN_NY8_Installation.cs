/*
 * Reads what one NY8 compiler install supports. The constructor takes the version from the tool
 * info, then replaces it and sets a minimum NYASM version when lib/version loads. GetSupportIcBody
 * takes the IC map from the lib/properties file, which is read lazily from version 1.36 on, and
 * lays the llvm list over it. Without that map it reads a support database for 1.33 up to before
 * 1.90, and otherwise a preset list chosen by version; only a map found on disk is patched for old
 * versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Quaneno.Util;
using System.Xml.Serialization;
using Quaneno.Core;

namespace Quaneno.Tools
{
    public class DALSAFEN_NY8_Installation
    {
        DALSAFEN.IcBodyListXmlFile icXmlFile;
        IToolInfo info;
        ProductVersion miniNYASM_Version;

        public DALSAFEN_NY8_Installation(IToolInfo info)
        {
            this.info = info;
            if(info != null)
            {
                var file = new DALSAFEN.VersionFile();
                file.DALSAFEN_NY8_Version = info.Version;
                Version = info.Version;
                var normalPath = Path.Combine(InstallDir, "lib", "version");
                // When the version file loads, its NY8 version overrides the tool-info version;
                // when it does not, Version stays as the tool info gave it.
                if (file.Load(normalPath))
                {
                    Version = file.DALSAFEN_NY8_Version;
                    miniNYASM_Version = file.MiniNYASM_Version;
                }
            }
        }

        /// <summary>
        /// Looks the install up through ToolInfoManager; a null result yields an instance whose
        /// Installed is false.
        /// </summary>
        public DALSAFEN_NY8_Installation()
            : this(ToolInfoManager.GetInfo(ToolId.DALSAFEN_NY8))
        {
        }

        /// <summary>
        /// This property and the next two read info without a check, so they need Installed to be
        /// true.
        /// </summary>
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

        public ProductVersion Version
        {
            get;
            private set;
        }

        public string GetLibraryName(MaskRomId body, bool useBank)
        {
            // With no properties file loaded, which includes the not-installed case, the name
            // comes from the embedded memory-model list.
            LoadIcXmlFile();
            if (icXmlFile == null)
            {
                return DALSAFEN.MemoryModelEmbeddedList.GetLibraryName(body, useBank);
            }
            return icXmlFile.GetLibraryName(body, useBank);
        }

        public ProductVersion GetMinNYASM_Version()
        {
            return miniNYASM_Version;
        }

        public ToolFunction[] GetSuportFunction()
        {
            LoadIcXmlFile();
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
            // The llvm list is laid only over a map from the properties file, never over the
            // database or preset results.
            if (map != null)
            {
                LoadLLVM_XmlFile(map);
            }

            // Example: version 1.35 loads no properties file, so lib/support-ic.db is read;
            // versions 1.90 and later go straight to the preset list.
            if (map == null && info.Version.CompareTo(1, 33) >= 0 && info.Version.CompareTo(1, 90) < 0)
            {
                // 2012/5/8  V1.33
                map = DALSAFEN.DALSAFEN_NY8_SupportList.ReadSupportListFromDbFile(Path.Combine(info.InstallDir, "lib", "support-ic.db"));
            }
            if (map == null)
            {
                return DALSAFEN.DALSAFEN_NY8_SupportList.GetSupportIcBodyFromPresetList(info.Version);
            }
            else
            {
                DALSAFEN.DALSAFEN_NY8_SupportList.PatchOldVersion(map, info.Version);
                return map;
            }
        }

        /// <summary>
        /// Entries in the llvm list overwrite same-key entries, so its verdict wins.
        /// </summary>
        void LoadLLVM_XmlFile(SortedDictionary<MaskRomId, IcSupportSituation> map)
        {
            if (info == null)
            {
                return;
            }
            var xmlPath = Path.Combine(InstallDir, "llvm", "icbody-list.xml");
            // Without an llvm list, the map stays as read from the properties file.
            if (File.Exists(xmlPath) == false)
            {
                return;
            }
            var list = DALSAFEN.IcBodyListXmlFile.Load(xmlPath).SupportList;
            foreach (var e in list)
            {
                // LLVM判定を優先する
                map[e.Key] = e.Value.Situation;
            }
        }

        void LoadIcXmlFile()
        {
            if (info == null)
            {
                return;
            }
            // Loads once per instance while the result is non-null; a null result is retried on
            // the next call.
            if (icXmlFile == null && info.Version.CompareTo(1, 36) >= 0)
            {
                icXmlFile = DALSAFEN.IcBodyListXmlFile.Load(Path.Combine(InstallDir, "lib", "properties"));
            }
        }

    }
}
