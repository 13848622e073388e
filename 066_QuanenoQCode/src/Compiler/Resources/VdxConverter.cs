/*
 * Converts a .vio action file into a single .vdx signal file, and defines the working-folder slots
 * and result objects that the converters share. VdxConverter takes a slot from the
 * IResourceSlotProvider service, copies the source into it, maps the configured pin labels onto
 * ports, runs NY4Converter, and writes the concatenated channel bytes with SignalFileManager. The
 * result it returns owns the slot, and disposing that result deletes the slot directory along with
 * the copy, the list files and the output. The two slot providers differ in whether every request
 * shares one folder or gets a fresh one.
 */
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.Resources
{
    #region converter

    /// <summary>
    /// QCode有出力ファイルを1つだけ出すタイプのConverter。
    /// </summary>
    class VdxConverter : AbstractResourceConverter
    {

        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config)
        {
            return (src is SingleVioResource) && (config is VdxConvertConfig);
        }

        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            if (!(src is SingleVioResource))
            {
                throw new ArgumentException("not vio source");
            }
            if (!(config is VdxConvertConfig))
            {
                throw new ArgumentException("not vdx config");
            }

            return Convert(src as SingleVioResource, config as VdxConvertConfig, context);
        }

        IResourceConvertResult Convert(SingleVioResource src, VdxConvertConfig config, ConvertContext context)
        {
            var slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // The working copy gets a random name so conversions sharing a slot folder do not
            // collide; the list file name below is derived from it and the output name is also
            // random.
            var wdir = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vio"));
            File.Copy(src.SourceFileName, wdir);
            context.Progress?.ProgressChange(5);

            var labels = new List<QCodeActionEntry>();

            var vio = new Quaneno.Action.VioFile();
            vio.Load(wdir);
            foreach (var e in vio.Channels)
            {
                labels.Add(new QCodeActionEntry(e.Label, e.Name));
            }

            // ポート名の定義
            var portnames = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H" };

            // 変換器の用意
            NY4Converter nyconv = new NY4Converter();
            nyconv.IsOutputListFile = true;

            ConvertSettings settings = new ConvertSettings();

            List<string> usingPorts = new List<string>();
            // Builds one port key per distinct configured port by dropping the first character of
            // the port value's name. The lookup below indexes portnames by the port's integer
            // value, so the two must agree or that lookup throws KeyNotFoundException.
            foreach (var pi in config.PinLabels.Select(o => o.Item1.Port).Distinct().Select(o => o.ToString().Substring(1)))
            {
                usingPorts.Add(pi);
            }
            var ports = new Dictionary<string, Port>();
            var portlist = new List<Port>();
            foreach (var e in usingPorts)
            {
                Port p = new Port(e, 4);
                ports.Add(e, p);
                portlist.Add(p);
            }

            foreach (var e in config.PinLabels)
            {
                // Feet indexes the port's pin array and the label is upper-cased; a second label
                // on the same pin overwrites the first.
                Port p = ports[portnames[(int)e.Item1.Port]];
                var pin = e.Item1.Feet;
                var name = e.Item2.ToUpper();
                p.Pins[pin].CorrespondingActionLabel = name;
            }
            settings.PortsState = new PortsState();
            settings.FrameRate = config.Resolution;
            // Divides the microsecond timebase by 1000, for example 2500 becomes 2.5.
            settings.TimeBase = config.TimebaseInUs / 1000f;
            settings.Type = ConvertFileType.NullTerminateListFile;
            settings.Period = config.Compression;
            settings.OutputListFile = true;
            // 他の文字コードで使うとき危ないかも
            settings.ListFileDirectory = slot.Path;
            // The multi-channel list file sits next to the working copy, sharing its random base
            // name with a .vdxlst extension.
            settings.MultiChannelListFileName = Path.ChangeExtension(wdir, ".vdxlst");
            settings.DiscardRemainder = config.DiscardRemainder;

            foreach (var e in portlist)
            {
                settings.PortsState.Ports.Add(e);
            }

            var outfilename = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".vdx"));

            context.Progress?.ProgressChange(10);
            // Conversion progress is forwarded through a RangeProgressHandler given 10 and 80, or
            // dropped by a NullProgressHandler when the caller supplied no progress sink.
            IProgressHandler convProg = new NullProgressHandler();
            if (context.Progress != null)
            {
                convProg = new RangeProgressHandler(context.Progress, 10, 80);
            }
            settings.ProgressChange += (sender, p) => { convProg.ProgressChange(p.ProgressPercentage); };

            Dictionary<string, List<byte>> result;
            // Conversion reads a fresh VioFile opened on the working copy. On failure the result
            // still owns the slot, so its Dispose removes the copy; it carries the labels but no
            // target file.
            if (nyconv.Convert(settings, new Quaneno.Action.VioFile(wdir).Channels, out result).Result == ConverterResults.Fail)
            {
                var ret = new VdxConvertResult(slot) { Success = false };
                ret.AddLabels(labels);
                context.Progress?.ProgressChange(100);
                return ret;
            }

            context.Progress?.ProgressChange(80);

            // write signal file
            List<byte> buf = new List<byte>();
            // Channel byte lists are appended in the dictionary's enumeration order, and null
            // entries are skipped.
            foreach (var e in result)
            {
                if (e.Value != null)
                {
                    buf.AddRange(e.Value);
                }
            }
            // When no channel produced bytes, a fixed four-byte sequence is written instead, so
            // the file never holds empty data.
            if (buf.Count == 0)
            {
                buf.AddRange(new byte[] { 0x80, 0x03, 0x04, 0x01 });
            }
            // The header uses a double division of the same timebase, so 2500 becomes 2.5 here, as
            // in the settings.
            var data = new VdxFile() { Info = { FrameRate = config.Resolution, TimeBase = config.TimebaseInUs / 1000d, Period = config.Compression } };
            data.Datas = buf.ToArray();
            {
                SignalFileManager.Write(outfilename, data);

                context.Progress?.ProgressChange(90);

                var ret = new VdxConvertResult(slot) { TargetFileName = outfilename, Success = true };
                ret.AddLabels(labels);

                context.Progress?.ProgressChange(100);
                return ret;

            }

        }

    }

    #endregion

    #region ResourceSlot and Provider

    /// <summary>
    /// Every Request returns a slot on the same top folder, so files from separate conversions mix
    /// there and rely on random names to stay apart; disposing any result that owns such a slot
    /// deletes that whole folder.
    /// </summary>
    class FlatResourceSlotProvider : IResourceSlotProvider
    {
        string slotTopPath = string.Empty;
        public FlatResourceSlotProvider(string topPath)
        {
            if (!Directory.Exists(topPath)) { Directory.CreateDirectory(topPath); }
            slotTopPath = topPath;
        }

        public ResourceSlot Request() { return new ResourceSlot(slotTopPath); }
    }

    /// <summary>
    /// テンポラリフォルダの下に唯一のフォルダを作って、Slotとして提供する。
    /// </summary>
    class FolderResourceSlotProvider : IResourceSlotProvider
    {
        private string topPath = string.Empty;

        public FolderResourceSlotProvider(string topPath)
        {
            if (!Directory.Exists(topPath)) { Directory.CreateDirectory(topPath); }
            this.topPath = topPath;
        }

        /// <summary>
        /// Draws GUID-named paths until one does not exist, then creates it, so each slot is a new
        /// empty folder under the top path.
        /// </summary>
        public ResourceSlot Request()
        {
            string check;

            do
            {
                check = Path.Combine(topPath, Guid.NewGuid().ToString());
            }
            while (Directory.Exists(check));

            Directory.CreateDirectory(check);

            return new ResourceSlot(check);
        }
    }

    class ResourceSlot
    {
        public ResourceSlot(string path) { Path = path; }
        public string Path { get; private set; }
    }

    #endregion

    #region convert results

    /// <summary>
    /// Owns one output file: Dispose deletes it only when a name was set.
    /// </summary>
    class SingleOutputConvertResult : IResourceConvertResult
    {
        public readonly List<string> ErrorMsgs = new List<string>();
        public readonly List<string> WarningMsgs = new List<string>();
        
        public IEnumerable<string> ErrorMessages { get { return ErrorMsgs; } }
        public IEnumerable<string> WarningMessages { get { return WarningMsgs; } }

        public string OutputFileName;

        /// <summary>
        /// The word size is derived by integer halving, so 7 bytes report 3 words.
        /// </summary>
        public int RomSizeInByte = 0;

        /// <summary>RomsizeとしてはWordを採用。</summary>
        public int RomSizeInWord { get { return this.RomSizeInByte / 2; } }

        public bool Success { get; set; }

        public void Dispose()
        {
            if (this.OutputFileName != null)
            {
                Utility.SafeDeleteFile(this.OutputFileName);
            }
        }

        public bool OutputExists()
        {
            if (this.OutputFileName == null) return false;
            return File.Exists(this.OutputFileName);
        }
    }

    /// <summary>
    /// Disposing deletes the entire slot directory, not just TargetFileName.
    /// </summary>
    class VdxConvertResult : IResourceConvertResult
    {
        private ResourceSlot slot;
        public VdxConvertResult(ResourceSlot slot)
        {
            this.slot = slot;
        }

        public bool Success { get; set; }

        private List<string> msgs = new List<string>();
        public IEnumerable<string> ErrorMessages { get { return msgs; } }

        public int RomSizeInWord { get; set; }
        public string TargetFileName { get; set; }

        List<QCodeActionEntry> entries;
        internal void AddLabels(IEnumerable<QCodeActionEntry> actionEntries)
        {
            if (this.entries == null) { this.entries = new List<QCodeActionEntry>(); }
            this.entries.AddRange(actionEntries);
        }
        public IEnumerable<QCodeActionEntry> Entries
        {
            get
            {
                // Returns an empty array until AddLabels is called, so callers never see null.
                if (this.entries == null) { return new QCodeActionEntry[0]; }
                else { return this.entries; }
            }
        }

        internal void AddMessage(string message) { msgs.Add(message); }

        /// <summary>
        /// TargetFileName stays unset on failure, and File.Exists returns false for null, so a
        /// failed result reports no output.
        /// </summary>
        public bool OutputExists()
        {
            return File.Exists(this.TargetFileName);
        }

        public virtual void Dispose()
        {
            if (this.slot != null)
            {
                if (Directory.Exists(this.slot.Path))
                {
                    Quaneno.Core.IOUtils.SafeDeleteDirectory(this.slot.Path);
                }
            }
        }
    }


    /// <summary>
    /// Holds one .vix file per action label inside its slot, and deletes the whole slot on
    /// disposal.
    /// </summary>
    class VixConvertResult : IResourceConvertResult
    {
        private ResourceSlot slot;
        public VixConvertResult(ResourceSlot slot)
        {
            this.slot = slot;
        }

        public int RomSizeInWord { get; set; }

        public bool Success { get; set; }

        List<QCodeActionEntry> entries = new List<QCodeActionEntry>();
        Dictionary<string, string> internalFiles = new Dictionary<string, string>();
        public void AddEntry(QCodeActionEntry entry, string file)
        {
            entries.Add(entry);
            // Keyed by label: a repeated label keeps both entries but only the last file path.
            internalFiles[entry.Label] = file;
        }

        public IEnumerable<QCodeActionEntry> Entries
        {
            get { return this.entries; }
        }

        public IEnumerable<KeyValuePair<string, string>> InternalFiles
        {
            get { return this.internalFiles; }
        }


        List<string> msgs = new List<string>();
        internal void AddMessage(string message) { msgs.Add(message); }
        public IEnumerable<string> ErrorMessages { get { return msgs; } }



        /// <summary>
        /// With no entries this reports true, since no file is missing.
        /// </summary>
        public bool OutputExists()
        {
            foreach(var e in this.internalFiles.Values)
            {
                if (!File.Exists(e)) return false;
            }
            return true;
        }

        public virtual void Dispose()
        {
            if (this.slot != null)
            {
                if (Directory.Exists(this.slot.Path))
                {
                    Quaneno.Core.IOUtils.SafeDeleteDirectory(this.slot.Path);
                }
            }
        }
    }

    #endregion
}
