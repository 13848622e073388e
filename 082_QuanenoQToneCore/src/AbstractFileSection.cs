/*
 * Models a section whose content comes from a file on disk: it holds the decoded samples, the
 * detected file type, a rule-checked path option and the file's last write time. The constructor
 * builds the Path option and subscribes to its changes. When the path moves to an existing file
 * and the path is not virtual, the write time is read from disk, and FileName is re-announced in
 * every case. Subclasses supply the item type used to check the path, and a Reload hook that
 * stamps a new write time.
 */
using Quaneno.Core;
using System.Collections.ObjectModel;
using Quaneno.QTone.Core.Collection;
using System;
using IOPath = System.IO.Path;
using File = System.IO.File;

namespace Quaneno.QTone.Core
{
    public abstract class AbstractFileSection : NY2Section, IFileSection
    {
        private bool _isVirtualPath;

        internal abstract void Reload(DateTime lastWriterTime);

        protected abstract ItemType SectionPathType { get; }

        /// <summary>
        /// SectionPathType is read here, before the subclass constructor body runs, so overrides
        /// must return a value that does not depend on subclass fields.
        /// </summary>
        protected AbstractFileSection(ChipSeries series, ObservableCollection<NY2Section> owner, RulesTable ruleTable, bool ruleEnable = true) : base(series, owner, ruleTable, ruleEnable)
        {
            // An empty array rather than null keeps FileLength at 0 until encoded samples arrive.
            SourceData = new short[] { };
            AudioType = FileType.Unknown;
            Path = new RuleOption_Section<string>(string.Empty, true, series, SectionPathType, this, ruleTable, ruleEnable);
            Path.ValueChanged += Path_ValueChanged;
        }

        internal short[] SourceData { get; set; }

        /// <summary>
        /// Counts samples in SourceData, not bytes in the file.
        /// </summary>
        public int FileLength => SourceData.Length;
        public RuleOption_Section<string> Path { get; }
        public string FileName => IOPath.GetFileName(Path.Value);
        public FileType AudioType { get; protected set; }
        public DateTime LastWriteTime { get; internal set; }

        private void Path_ValueChanged(string oldValue, string newValue)
        {
            // For a virtual path or a missing file, LastWriteTime keeps its previous value.
            if (!IsVirtualPath && File.Exists(newValue))
            {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
            OnPropertyChanged(nameof(FileName));
        }

        public virtual bool IsVirtualPath
        {
            get { return _isVirtualPath; }
            set
            {
                if (_isVirtualPath != value)
                {
                    _isVirtualPath = value;
                    OnPropertyChanged(nameof(IsVirtualPath));
                }
            }
        }
    }
}
