/*
 * Reads and writes library files, returning a LibraryFileResult or a success flag and turning
 * exceptions into error codes. A read by path checks that the file exists and opens a read-only
 * stream. The stream overload then rewinds it and parses it with LibraryFileReader, which
 * validates the checksums and the version. Writing builds a LibraryFileWriter over a new file and
 * closes it, which writes all chunks, and deletes the file again if anything fails.
 */
using Quaneno.Library.Core;
using System.IO;
using Quaneno.Util;

namespace Quaneno.Library
{
    /// <summary>
    /// ライブラリファイル 読み書き用マネージャクラス
    /// </summary>
    public static class LibraryFileManager
    {
        /// <summary>
        /// 指定されたファイル名のライブラリファイルを読み出します
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <returns>読み出し結果</returns>
        public static LibraryFileResult Read(string filePath)
        {
            try
            {
                // A missing file becomes FILE_NOT_FOUND; any other error, such as a denied open,
                // becomes INVALID_LIBRARY_FILE.
                if (!File.Exists(filePath))
                    throw new FaultException<LibraryFileErrorCode>(LibraryFileErrorCode.FILE_NOT_FOUND);

                return Read(new FileStream(filePath, FileMode.Open, FileAccess.Read));
            }
            catch (FaultException<LibraryFileErrorCode> fe)
            {
                return new LibraryFileResult(fe.Code);
            }
            catch
            {
                return new LibraryFileResult(LibraryFileErrorCode.INVALID_LIBRARY_FILE);
            }
        }

        /// <summary>
        /// 指定されたファイル名のライブラリファイルを読み出します
        /// </summary>
        /// <param name="stream">ファイルストリーム</param>
        /// <param name="releaseStream">true:ファイルストリームを書き込み後解放する/false:ファイルストリームを解放しない</param>
        /// <returns>読み出し結果</returns>
        public static LibraryFileResult Read(Stream stream, bool releaseStream = true)
        {
            try
            {
                stream.Position = 0;
                // Rewinding lets a stream the caller just wrote be read from its start; the reader
                // receives the same releaseStream flag.
                var libraryFileReader = new LibraryFileReader(stream, releaseStream);
                if (libraryFileReader.LibraryFile != null)
                {
                    if (releaseStream)
                        stream.Dispose();

                    return new LibraryFileResult(libraryFileReader.LibraryFile);
                }

                return new LibraryFileResult(LibraryFileErrorCode.INVALID_LIBRARY_FILE);
            }
            catch (FaultException<LibraryFileErrorCode> fe)
            {
                // A FaultException, such as FILE_NEW for a library that needs a newer reader,
                // keeps its code; checksum and format failures fall to the general catch as
                // INVALID_LIBRARY_FILE.
                if (releaseStream)
                    stream.Dispose();

                return new LibraryFileResult(fe.Code);
            }
            catch
            {
                if (releaseStream)
                    stream.Dispose();

                return new LibraryFileResult(LibraryFileErrorCode.INVALID_LIBRARY_FILE);
            }
        }

        /// <summary>
        /// 指定されたライブラリファイルを指定されたファイル名に書き込みを行います
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <param name="libraryFile">ライブラリファイル</param>
        /// <returns>true:完了／false:失敗</returns>
        public static bool Write(string filePath, LibraryFile libraryFile)
        {
            try
            {
                // FileMode.Create truncates an existing file, and Close writes the chunks, so a
                // failed license, data or information write lands in the catch.
                new LibraryFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), libraryFile).Close();
                return true;
            }
            catch
            {
                // Removes the partially written file; errors from the deletion are ignored and
                // false is returned.
                try
                {
                    if (File.Exists(filePath))
                        File.Delete(filePath);
                }
                catch { }
                return false;
            }
        }
    }
}
