/*
 * Loads a voice-recognition model file into named groups of commands. The constructor records the
 * path and, only if the file exists, calls Initialize. Initialize resets the dirty flag, empties
 * Groups and refills them from the reader's result. A missing file leaves IsLegal false and Groups
 * empty without reading, and a read that reports any error code other than Success also leaves
 * Groups empty. Initialize can be called again to reload, since it clears the earlier groups
 * first.
 */
using Quaneno.QFile;
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class VRDataBase
    {
        public VRDataBase(string filePath)
        {
            this.FileName = filePath;

            if (!System.IO.File.Exists(filePath))
            {
                IsLegal = false;
                return;
            }

            Initialize();
        }

        public void Initialize()
        {
            IsDirty = false;

            if(Groups.Count >0)
            {
                Groups.Clear();
            }
            
            var data = new CyberonZipModelReader().Read(this.FileName);
            // HasAdaptData is taken even from a failed read, while groups are added only on
            // success.
            HasAdaptData = data.HasAdaptData;
            IsLegal = (data.ErrorCode == CyberonVrFileErrorCode.Success);

            if (IsLegal)
            {
                for (int i = 0; i < data.GroupCount; i++)
                {
                    var g = data.GetGroup(i);
                    // Each group keeps its position in the file as Index, so the first one is
                    // labelled VRG1.
                    VRGroup vrg = new VRGroup(i) { GroupName = g.GroupName };

                    foreach (var cmd in g.Commands)
                    {
                        vrg.Commands.Add(cmd);
                    }

                    Groups.Add(vrg);
                }
            }
        }
        public string FileName { get;private set; }

        public List<VRGroup> Groups { get; } = new List<VRGroup>();

        public bool HasAdaptData { get;private set; }

        private System.IO.FileSystemWatcher _fileWatcher = null;

        private void SetBuiltFileWatcher()
        {
            _fileWatcher = new System.IO.FileSystemWatcher();
            _fileWatcher.Path = System.IO.Path.GetDirectoryName(this.FileName);
            _fileWatcher.Filter = this.FileName;
            _fileWatcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
            _fileWatcher.Changed += OnFileWatcherChanged;
            _fileWatcher.Created += OnFileWatcherChanged;
            _fileWatcher.Deleted += OnFileWatcherChanged;

            _fileWatcher.EnableRaisingEvents = true;
        }

        private void OnFileWatcherChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            IsDirty = true;
        }

        public bool IsDirty { get; set; }

        public bool IsLegal { get; private set; }
    }
}
