using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Tools.Nyasm
{
    /// <summary>
    /// An assembler install and what its support list (support-ic.db beside the program) says it
    /// supports. Without that list no chip and no function is reported.
    /// </summary>
    public class NyasmTool
    {
        const string SupportListFileName = "support-ic.db";

        readonly string _executablePath;
        NyasmSupportIcFile _supportList;

        /// <summary>
        /// The installed assembler.
        /// </summary>
        public NyasmTool()
            : this(ToolInfoManager.GetInfo(ToolId.NYASM)?.ExecutableName)
        {
        }

        /// <summary>
        /// The assembler at the given program path.
        /// </summary>
        public NyasmTool(string executablePath)
        {
            _executablePath = executablePath;
        }

        public bool HasInstalled()
        {
            return !string.IsNullOrEmpty(_executablePath) && File.Exists(_executablePath);
        }

        public List<ToolFunction> GetSuportFunction()
        {
            return LoadSupportList()?.SupportFunction ?? new List<ToolFunction>();
        }

        public SortedDictionary<MaskRomId, IcSupportSituation> GetSupportIcBody()
        {
            var map = new SortedDictionary<MaskRomId, IcSupportSituation>();
            var list = LoadSupportList();
            if (list != null)
            {
                foreach (var situation in list.SupportSituation)
                {
                    map[situation.MaskId] = situation;
                }
            }
            return map;
        }

        /// <summary>
        /// Read once; null when the tool or its list is missing or the list cannot be read.
        /// </summary>
        NyasmSupportIcFile LoadSupportList()
        {
            if (_supportList != null || !HasInstalled())
            {
                return _supportList;
            }

            var path = Path.Combine(Path.GetDirectoryName(_executablePath), SupportListFileName);
            if (!File.Exists(path))
            {
                return null;
            }

            var file = new NyasmSupportIcFile();
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (!file.Load(reader))
                {
                    return null;
                }
            }
            _supportList = file;
            return _supportList;
        }
    }
}
