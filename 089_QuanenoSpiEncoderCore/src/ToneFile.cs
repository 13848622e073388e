/*
 * AbstractFile is a string path option that also keeps a dictionary of path entries for selection,
 * seeded with an empty entry and a Browse entry. It records the file's last write time when the
 * path changes to an existing, non-virtual file. Entries sort with the empty key first, Browse
 * last, and other paths newest first by their ToneFileInfo creation time. Initialization strips
 * the list back to the empty and Browse entries and resets the path without triggering the time
 * lookup. ToneFile adds a MIDI configuration option that is cleared on initialization.
 */
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.SpiEncoder.Core.Collection;
using System.Collections;
using Quaneno.SpiEncoder.Core.Factory;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// AbstractFile
    /// </summary>
    public abstract class AbstractFile : RuleOption<string>
    {
        /// <summary>
        /// 生成AbstractFile
        /// </summary>
        /// <param name="enabled"></param>
        protected AbstractFile(bool enabled, ItemType itemType, RulesTable rules) : base(string.Empty, enabled, itemType, rules)
        {
            ValueChanged += new ValueChangedEventHandle<string>(Path_ValueChanged);
            var lists = new string[] { string.Empty, Browse };
            List = new ObservableDictionary<string, BaseOption<ToneFileInfo>>();
            foreach (var str in lists)
            {
                // Each seed entry's ToneFileInfo uses the key itself as its path, so the Browse
                // entry's FilePath is the text "Browse...".
                List[str] = new BaseOption<ToneFileInfo>(new ToneFileInfo(str), true, str);
            }
        }

        /// <summary>
        /// Labelist
        /// </summary>
        public ObservableDictionary<string, BaseOption<ToneFileInfo>> List { get; internal set; }
        /// <summary>
        /// 浏览
        /// </summary>
        public string Browse => "Browse...";

        void Path_ValueChanged(string oldValue, string newValue)
        {
            // Virtual paths and paths that do not exist leave LastWriteTime unchanged.
            if (!IsVirtualPath && File.Exists(newValue))
            {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
        }

        internal void Reload(DateTime lastWriterTime)
        {
            // Unlike a path change, the time comes from the caller, not from the file system, and
            // it is stored before ReloadValue runs.
            LastWriteTime = lastWriterTime;
            ReloadValue();
        }

        /// <summary>
        /// 最后修改的时间
        /// </summary>
        public DateTime LastWriteTime { get; internal set; }

        /// <summary>
        /// Record
        /// </summary>
        internal ToneFileEncodeRecord Record { get; } = new ToneFileEncodeRecord();
        /// <summary>
        /// 是否是虚拟路径
        /// </summary>
        bool _isVirtualPath;
        /// <summary>
        /// 是否是虚拟路径
        /// </summary>
        public bool IsVirtualPath
        {
            get => _isVirtualPath;
            set
            {
                if (_isVirtualPath != value)
                {
                    _isVirtualPath = value;
                    OnPropertyChanged(nameof(IsVirtualPath));
                }

            }
        }
        /// <summary>
        /// Sort
        /// </summary>
        public void Sort()
        {
            List.Sort(new Comparer(this));
        }
        /// <summary>
        /// Initialization
        /// </summary>
        public virtual void Initialization()
        {
            // The handler is detached while the path is reset to empty, so the reset skips
            // Path_ValueChanged; it is attached again at the end.
            ValueChanged -= new ValueChangedEventHandle<string>(Path_ValueChanged);
            #region FolderPathList
            // The empty entry is restored if missing; the Browse entry is not re-added here, only
            // kept if present.
            if (!List.ContainsKey(string.Empty))
            {
                List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true, string.Empty));
            }

            // The keys to drop are collected with ToList first, so the loop does not enumerate
            // List while changing it.
            var lists = List.Where(list => list.Key != string.Empty && list.Key != Browse).Select(list => list.Key).ToList();
            foreach (var item in lists)
            {
                List.Remove(item);
            }
            #endregion Folder
            Sort();
            Value = string.Empty;
            ValueChanged += new ValueChangedEventHandle<string>(Path_ValueChanged);
        }
        /// <summary>
        /// 校验
        /// </summary>
        public void Verify()
        {
        }

        /// <summary>
        /// 排序比对器
        /// </summary>
        private class Comparer : IComparer<string>
        {
            readonly AbstractFile _file;
            internal Comparer(AbstractFile file)
            {
                _file = file;
            }
            public int Compare(string x, string y)
            {
                // Equal keys, including two null or two empty keys, compare as 0.
                if (x == y)
                {
                    return 0;
                }
                else if (string.IsNullOrEmpty(x) && !string.IsNullOrEmpty(y))
                {
                    return -1;
                }
                else if (string.IsNullOrEmpty(y) && !string.IsNullOrEmpty(x))
                {
                    return 1;
                }
                else if (x == _file.Browse && y != _file.Browse)
                {
                    return 1;
                }
                else if (y == _file.Browse && x != _file.Browse)
                {
                    return -1;
                }
                else
                {
                    // Compares the creation times of the two entries. If y's entry was created 5
                    // ms after x's, the difference is positive and 1 is returned, so newer entries
                    // come first. Equal times give -1. Both keys must exist in List.
                    return (_file.List[y].Value.DateTime - _file.List[x].Value.DateTime).TotalMilliseconds > 0 ? 1 : -1;
                }
            }
        }
    }
    /// <summary>
    /// ToneFile
    /// </summary>
    public class ToneFileInfo
    {
        /// <param name="filePath"></param>
        public ToneFileInfo(string filePath)
        {
            FilePath = filePath;
            // DateTime records when this info object was created, not the file's modification
            // time; the entry sort order relies on it.
            DateTime = DateTime.Now;
        }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; }
        /// <summary>
        /// 录入时间
        /// </summary>
        public DateTime DateTime { get; private set; }

        public override string ToString()
        {
            return FilePath;
        }
    }
    /// <summary>
    /// ToneFile
    /// </summary>
    public class ToneFile : AbstractFile
    {
        /// <summary>
        /// MIDIConifg
        /// </summary>
        public BaseOption<string> MIDIConfig { get; } = new BaseOption<string>(string.Empty, false);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="enabled"></param>
        public ToneFile(bool enabled, RulesTable rules) : base(enabled, ItemType.ToneFile, rules)
        {
        }

        /// <summary>
        /// ReloadFile
        /// </summary>
        public override void Initialization()
        {
            // 置空MIDIConfigFile的内容
            MIDIConfig.Value = string.Empty;
            // MIDIConfig is cleared before the base reset, which empties the path list and the
            // path itself.
            base.Initialization();
        }
    }

}
