/*
 * Extracts a zip archive with the Windows Shell COM object. It checks that the archive exists,
 * creates the destination if needed, and opens both paths as Shell folders. Then it copies every
 * item across.
 */
using System;
using System.IO;
using System.Reflection;
using Shell32;

namespace Q_Writer {
    public static class ZipFile {

        #region Public Method

        public static bool UnZip(string zipFile, string folderPath) {
            try {
                if ( !File.Exists ( zipFile ) ) {
                    // This throw is caught below, so a missing archive gives false like any other
                    // failure.
                    throw new Exception ( "Zip file not exists: " + zipFile );
                }

                if ( !Directory.Exists ( folderPath ) ) {
                    Directory.CreateDirectory ( folderPath );
                }

                Folder dest = GetShell32Folder ( folderPath );
                // The Shell treats the zip as a folder; Items lists its top-level entries, and a
                // folder entry brings its contents with it.
                foreach ( var item in GetShell32Folder ( zipFile ).Items () ) {
                    dest.CopyHere ( item, 0x10 | 4 );   // YesToAll | NoProgressDialog
                }

                return true;
            } catch ( Exception ) {
                return false;
            }
        }
        
        #endregion
        
        #region Private Method

        private static Folder GetShell32Folder(Object folder) {
            // Late binding through the ProgID creates a new Shell.Application instance on every
            // call.
            var shellAppType = Type.GetTypeFromProgID ( "Shell.Application" );
            var shell = Activator.CreateInstance ( shellAppType );

            // Calls the Shell's NameSpace method with the path, which returns the Shell Folder for
            // it.
            var result = ( Folder ) shellAppType.InvokeMember ( "NameSpace", 
                                                           BindingFlags.InvokeMethod, 
                                                           null, 
                                                           shell, 
                                                           new object[] { folder } );

            return result;
        }
        
        #endregion
    }
}
