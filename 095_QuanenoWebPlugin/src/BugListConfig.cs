/*
 * Holds get-only settings for the bug-list check: the local folder, the base name shared by the
 * local XML and remote archives, and the identity and language a list must match.
 */
using System.IO;

namespace Quaneno.Web.Plugin
{
    public class BugListConfig
    {
        public BugListConfig(string localFolder, string fileName, string product, string mainVersion
            , string buildDate, string language)
        {
            LocalFolder = localFolder;
            FileName = fileName;
            // Example: FileName "Tool" gives Tool.xml inside LocalFolder.
            BugListXmlFilePath = Path.Combine(LocalFolder, fileName + ".xml");
            Product = product;
            MainVersion = mainVersion;
            BuildDate = buildDate;
            Language = language;
        }

        public BugListConfig()
        {
        }

        
        internal string LocalFolder { get;  }
        internal string FileName { get; }
        internal string BugListXmlFilePath { get; }
        internal string Product { get; }
        internal string MainVersion { get; }
        internal string BuildDate { get; }
        internal string Language { get; }
    }
    
}
