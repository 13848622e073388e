/*
 * Deletes every file in a folder that matches any of the given wildcard patterns. The location
 * must exist, because GetFiles throws otherwise.
 */
using System.IO;

namespace Quaneno.TagGenerator.Utils
{
    class NYFile
    {
        public static void DeleteFile(string location,params string[] patterns)
        {
            var files = new DirectoryInfo(location);
            foreach (var pattern in patterns)
            {
                var fileinfos = files.GetFiles(pattern);
                foreach (var f in fileinfos)
                {
                    // A file that fails to delete is skipped, so the remaining matches are still
                    // removed.
                    try
                    {
                        f.Delete();
                    }
                    catch
                    {
                        
                    }
                }
            }
        }
    }
}
