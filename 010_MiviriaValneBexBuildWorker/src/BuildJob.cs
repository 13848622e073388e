namespace Miviria.ValneBex.BuildWorker
{
    using System.Collections.Generic;

    /// <summary>
    /// One build the host hands the build worker: the project's settings by name (BodyName,
    /// ProjectName, ProjectDir, ClientName, ConfigFilePath, EntryPath, ...).
    /// </summary>
    public sealed class BuildJob
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }
    }
}
