/*
 * Extracts a zip archive into a folder, either with the DotNetZip (Ionic.Zip) library or through
 * the Windows Shell's Shell.Application COM object. Both methods create the destination folder
 * when it is missing and use a NullLogger when no logger is given. They return true on success and
 * rethrow any failure, so a caller gets either true or an exception. UiService uses UnZip.
 */
using Ionic.Zip;
using Shell32;
using System;
using System.IO;
using System.Reflection;

namespace AutoUpdate.Service
{
    /// <summary>
    /// Provides methods for extracting zip files.
    /// </summary>
    public static class ZipFile
    {
        /// <summary>
        /// unzip a file
        /// </summary>
        /// <param name="zipFile">zip file path</param>
        /// <param name="folderPath">destination folder</param>
        public static bool UnZip(string zipFile, string folderPath,ILogger log)
        {
            // A null logger is replaced so that logging calls further on need no null checks.
            if (log==null)
            {
                log = new NullLogger();
            }
            try
            {
                var zipFileName= zipFile;
                var destinationFolderName =folderPath;
                
                //zip not exist
                if (!File.Exists(zipFileName))
                {
                    throw new Exception("Zip file not exists: " +zipFileName);
                }

                if (!Directory.Exists(destinationFolderName))
                {
                    
                    Directory.CreateDirectory(destinationFolderName);
                    if (log != null)
                    {
                        log.Write("Create directory: " + destinationFolderName);
                    } 
                }

                using (var zip = Ionic.Zip.ZipFile.Read(zipFileName))
                {
                    foreach (var entry in zip)
                    {
                        // Every entry is extracted, and existing files of the same name are
                        // overwritten without prompting.
                        entry.Extract(destinationFolderName,
                            ExtractExistingFileAction.OverwriteSilently);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw ex;
            }
        }
        
        /// <summary>
        /// Relies on the Shell treating a zip file as a folder namespace and copies each of its
        /// items into the destination folder.
        /// </summary>
        public static bool Shell32UnZip(string zipFile, string folderPath, ILogger log)
        {
            if (log == null)
            {
                log = new NullLogger();
            }

            try
            {
                //zip not exist
                if (!File.Exists(zipFile))
                {
                    throw new Exception("Zip file not exists: " + zipFile);
                }

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                    log.Write("Create directory: " + folderPath);
                }

                // Requires the destination folder to exist, which is why it is created first.
                var destinationFolder = GetShell32Folder(folderPath, log);

                var copyFlags = 0x00;
                    copyFlags += 0x04; // Hide progress dialogs
                    copyFlags += 0x10; // Overwrite files with same name

                foreach (var file in GetShell32Folder(zipFile, log).Items()) {
                    destinationFolder.CopyHere(file, copyFlags);
                    log.Write("destinationFolder.CopyHere ok.");
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Creates Shell.Application by ProgID with late binding and calls NameSpace on the given
        /// path. The argument is an object because NameSpace takes a variant, and the result is
        /// cast to a Shell32 Folder.
        /// </summary>
        private static Folder GetShell32Folder(object folder, ILogger log)
        {
            if (log == null)
            {
                log = new NullLogger();
            }

            var shellAppType = Type.GetTypeFromProgID("Shell.Application");
            log.Write("Type.GetTypeFromProgID ok.");
            var shell = Activator.CreateInstance(shellAppType);
            log.Write("Activator.CreateInstance ok.");

            var shellFolder =
                (Folder)shellAppType.InvokeMember("NameSpace",
                    BindingFlags.InvokeMethod, 
                    null,shell,
                    new object[] { folder });
            log.Write("shellAppType.InvokeMember ok.");
            return shellFolder;
        }
    }
}
