namespace AutoUpdate.Model
{
    /// <summary>
    /// Command line of the updater: -t "caller full name" [-c] [-l language] [-f file] [-r].
    /// </summary>
    internal class ArgumentInfo
    {
        public string AppString { get; set; }
        public bool IsCheckForUpdates { get; set; }
        public string Language { get; set; }
        public string FileToOpen { get; set; }
        public bool IsRestart { get; set; }
    }
}
