/*
 * Holds the build output files for each memory target and tracks whether the build is still
 * current. Each PrjFile derives its name and directory from the path it is given and watches that
 * file. When the file is written, created or deleted, it clears its own HasBuilt flag. MemoryData
 * combines only SPI0, SPI1 and UDR into one built flag and one nothing-on-disk test, and the two
 * SPI flash entries take part in neither.
 */
using System.IO;

namespace Quaneno.QCode.Core
{
    public class MemoryData
    {
        public PrjFile SPI_Flash_0 { get; } = new PrjFile();

        public PrjFile SPI_Flash_1 { get; } = new PrjFile();

        public PrjFile SPI0 { get; } = new PrjFile();

        public PrjFile SPI1 { get; } = new PrjFile();

        public PrjFile UDR { get; } = new PrjFile();

        public string AlignmentCheck { get; set; } = string.Empty;

        public bool HasBuilt
        {
            // True only while all three files are built, so a watcher event on any one of them
            // makes the whole set report unbuilt.
            get { return SPI0.HasBuilt && SPI1.HasBuilt && UDR.HasBuilt; }
            set { SPI0.HasBuilt = SPI1.HasBuilt = UDR.HasBuilt = value; }
        }

        public bool IsNull
        {
            // True when none of the three paths names an existing file, which includes paths still
            // empty.
            get { return !File.Exists(SPI0.FilePath) && !File.Exists(SPI1.FilePath) && !File.Exists(UDR.FilePath); }
        }
    }

    public class PrjFile
    {
        private string _filePath = string.Empty;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Setting the same path again does nothing, so no further watcher is made.
                if (_filePath != value)
                {
                    _filePath = value;
                    // A blank path clears the name and directory and sets up no watcher. FileName
                    // and Directory stay null until the first assignment that differs from the
                    // empty initial path.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        FileName = string.Empty;
                        Directory = string.Empty;
                    }
                    else
                    {
                        FileName = Path.GetFileName(value);
                        Directory = Path.GetDirectoryName(value);
                        // Each new path whose directory exists creates a new watcher; the earlier
                        // one is not stopped or disposed here.
                        SetBuiltFileWatcher();
                    }
                }
            }
        }

        public string FileName { get; private set; }

        public string Directory { get; private set; }

        private FileSystemWatcher FileWatcher { get; set; }

        private void SetBuiltFileWatcher()
        {
            // A bare file name has an empty directory, so the current working directory is watched
            // instead. A directory that does not exist gets no watcher, and HasBuilt then changes
            // only by assignment.
            var watchDir = string.IsNullOrEmpty(Directory) ? System.IO.Directory.GetCurrentDirectory() : Directory;
            if (!System.IO.Directory.Exists(watchDir))
                return;
            FileWatcher = new System.IO.FileSystemWatcher();
            FileWatcher.Path = watchDir;
            FileWatcher.Filter = FileName;
            FileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            FileWatcher.Changed += OnFileWatcherChanged;
            FileWatcher.Created += OnFileWatcherChanged;
            FileWatcher.Deleted += OnFileWatcherChanged;

            FileWatcher.EnableRaisingEvents = true;
        }

        private void OnFileWatcherChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            // Any event on the watched name clears the flag, and the watcher raises these events
            // on its own threads.
            HasBuilt = false;
        }

        public bool HasBuilt { get; set; }
    }
}
