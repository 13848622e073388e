/*
 * Reads and writes OTP configuration files through OtpConfigureFileReader and
 * OtpConfigureFileWriter, returning error codes rather than throwing. A read by path checks that
 * the file exists and opens it read-only. The stream overload then rewinds the stream, reads it
 * and disposes it when releaseStream is true. Unlike ConfigureFileManager, there is a single
 * reader with no fallback format. A failed write deletes the target file.
 */
using Quaneno.Configure.Core;
using Quaneno.Util;
using System.IO;

namespace Quaneno.Configure
{
    public static class OTPConifgFileManager
    {
        /// <summary>
        /// 指定されたファイル名のファイルを読み出し、配列に格納します
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <returns>コンフィギュレーション構造体</returns>
        public static OTPConifgFileResult Read(string filePath)
        {
            try
            {
                // A missing file becomes FILE_NOT_FOUND; any other exception, such as a denied
                // open, becomes INVALID_CONFIGURE_FILE.
                if (!File.Exists(filePath))
                    throw new FaultException<ConfigureFileErrorCode>(ConfigureFileErrorCode.FILE_NOT_FOUND);

                return Read(new FileStream(filePath, FileMode.Open, FileAccess.Read));
            }
            catch (FaultException<ConfigureFileErrorCode> fe)
            {
                return new OTPConifgFileResult(fe.Code);
            }
            catch
            {
                return new OTPConifgFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
        }

        /// <summary>
        /// 指定されたファイル名のファイルを読み出し、配列に格納します
        /// </summary>
        /// <param name="stream">ファイルストリーム</param>
        /// <param name="releaseStream">true:ファイルストリームを書き込み後解放する/false:ファイルストリームを解放しない</param>
        /// <returns>コンフィギュレーション構造体</returns>
        public static OTPConifgFileResult Read(Stream stream, bool releaseStream = true)
        {
            try
            {
                stream.Position = 0;
                // The reader does not release the stream; disposal is left to releaseStream in
                // this method.
                var configureFileReader = new OtpConfigureFileReader(stream, false);
                if (configureFileReader.ConifgFile != null)
                {
                    if (releaseStream)
                        stream.Dispose();

                    return new OTPConifgFileResult(configureFileReader.ConifgFile);
                }

                // A reader that completes without producing a configuration is reported as an
                // invalid file.
                return new OTPConifgFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
            catch (FaultException<ConfigureFileErrorCode> fe)
            {
                // A FaultException keeps its specific code, while every other exception maps to
                // INVALID_CONFIGURE_FILE.
                if (releaseStream)
                    stream.Dispose();
                return new OTPConifgFileResult(fe.Code);
            }
            catch
            {
                if (releaseStream)
                    stream.Dispose();
                return new OTPConifgFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
        }

        /// <summary>
        /// 指定されたセンスファイルを指定されたファイル名に書き込みを行います
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <param name="configure">コンフィギュレーション情報</param>
        /// <returns>true:完了／false:失敗</returns>
        public static bool Write(string filePath, OTPConifgFile configure)
        {
            try
            {
                // FileMode.Create truncates an existing file; construction and Close happen in one
                // expression, so a failure in either reaches the catch.
                new OtpConfigureFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), configure).Close();
                return true;
            }
            catch
            {
                // Deletes the partly written file; errors from the deletion are swallowed, so
                // false is still returned.
                DeleteFile(filePath);
                return false;
            }
        }

        private static void DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            catch { }
        }
    }
}
