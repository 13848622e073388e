/*
 * Holds application-wide static values: the fixed unlock settings that QSoundDialog reads, cached
 * paths to the executing assembly's folder and its config file, a window title built from the
 * current project item, and paths under the user's local application data folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;


namespace Quaneno.QSound
{
    class ApplicationInfo
    {
        public const bool CanMute = false;
        public static bool Engineer { get { return false; } }
        public static string PASSWORD { get{ return "120612";} }
        public static Keys UNLOCKKEY { get { return Keys.M | Keys.Shift | Keys.Control | Keys.Alt ; } }



        private static String _currentWorkDirectory;
        public static String CurrentWorkDirectory
        {
            get
            {
                // Computed on first read and kept in the backing field, so later reads skip the
                // reflection call.
                return _currentWorkDirectory ?? (_currentWorkDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            }
        }
        private static string _configPath;
        public static string ConfigPath
        {
            get
            {
                return _configPath ?? (_configPath = Path.Combine(CurrentWorkDirectory, "QSoundconfig.fig"));
            }
        }
        public static String Text
        {
            get
            {
                // Example: for a changed item at C:\a.qs the title is "Q-Sound 2.20 - C:\a.qs*",
                // without the asterisk when unchanged, and just the product name when no item is
                // open.
                return ProjectService.CurrentItem != null ?
                      (ProjectService.CurrentItem.IsFileChange ? string.Format("{0} - {1}*", QuanenoQSoundAssemblyInfo.QuanenoProductName, ProjectService.CurrentItem.FilePath) :
                      string.Format("{0} - {1}", QuanenoQSoundAssemblyInfo.QuanenoProductName, ProjectService.CurrentItem.FilePath)) : QuanenoQSoundAssemblyInfo.QuanenoProductName;
            }
        }
        public static String LocalAppData { get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); } }
        public static String TempFolder { get { return LocalAppData + @"\Quaneno\Q-Sound"; } }
        public static String DemoPath { get { return TempFolder + @"\Demo.bin"; } }
    }
}
