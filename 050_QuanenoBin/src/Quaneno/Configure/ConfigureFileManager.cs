/*
 * Reads configuration files into a ConfigureFileResult and writes them back, turning failures into
 * error codes instead of exceptions. A read by path checks that the file exists, opens a read-only
 * FileStream and hands it to the stream read. The stream read rewinds the stream and tries
 * ConfigureFileReader first. When that reader throws anything other than a FaultException, it
 * falls back to PastConfigureFileReader. Writing goes through ConfigureFileWriter, and a failed
 * write removes the target file so no partial output stays on disk.
 */
using Quaneno.Configure.Core;
using Quaneno.Util;
using System.IO;

namespace Quaneno.Configure
{
    public static class ConfigureFileManager
    {
        /// <summary>
        /// 指定されたファイル名のファイルを読み出し、配列に格納します
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <returns>コンフィギュレーション構造体</returns>
        public static ConfigureFileResult Read(string filePath)
        {
            try
            {
                // A missing file is reported as FILE_NOT_FOUND through the same FaultException
                // path the stream reader uses; any other exception, such as a denied open, becomes
                // INVALID_CONFIGURE_FILE.
                if (!File.Exists(filePath))
                    throw new FaultException<ConfigureFileErrorCode>(ConfigureFileErrorCode.FILE_NOT_FOUND);

                // The stream is opened here and passed with releaseStream left true, so disposing
                // it is left to the stream overload.
                return Read(new FileStream(filePath, FileMode.Open, FileAccess.Read));
            }
            catch (FaultException<ConfigureFileErrorCode> fe)
            {
                return new ConfigureFileResult(fe.Code);
            }
            catch
            {
                return new ConfigureFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
        }

        /// <summary>
        /// 指定されたファイル名のファイルを読み出し、配列に格納します
        /// </summary>
        /// <param name="stream">ファイルストリーム</param>
        /// <param name="releaseStream">true:ファイルストリームを書き込み後解放する/false:ファイルストリームを解放しない</param>
        /// <returns>コンフィギュレーション構造体</returns>
        public static ConfigureFileResult Read(Stream stream, bool releaseStream = true)
        {
            try
            {
                try
                {
                    // Rewinding first means parsing always starts at the beginning, even for a
                    // stream the caller has just written or partly read.
                    stream.Position = 0;
                    // The reader is told not to release the stream, so disposal is decided in this
                    // method by releaseStream.
                    var configureFileReader = new ConfigureFileReader(stream, false);
                    if (configureFileReader.ConfigureFile != null)
                    {
                        if (releaseStream)
                            stream.Dispose();

                        return new ConfigureFileResult(configureFileReader.ConfigureFile);
                    }
                }
                catch (FaultException<ConfigureFileErrorCode> fe)
                {
                    // A FaultException from the current reader carries a definite error code, so
                    // it is returned as is and the older format is not tried.
                    if (releaseStream)
                        stream.Dispose();
                    return new ConfigureFileResult(fe.Code);
                }
                catch
                {
                    // Any other failure of the current reader is taken as a file in the older
                    // layout and read again with PastConfigureFileReader; its errors are mapped to
                    // codes in the same way as above.
                    try
                    {
                        var pastConfigureFileReader = new PastConfigureFileReader(stream, true);
                        if (releaseStream)
                            stream.Dispose();

                        if (pastConfigureFileReader.ConfigureFile != null)
                            return new ConfigureFileResult(pastConfigureFileReader.ConfigureFile);
                        else
                            return new ConfigureFileResult(ConfigureFileErrorCode.NO_ERROR);
                    }
                    catch (FaultException<ConfigureFileErrorCode> fe)
                    {
                        if (releaseStream)
                            stream.Dispose();
                        return new ConfigureFileResult(fe.Code);
                    }
                    catch
                    {
                        if (releaseStream)
                            stream.Dispose();
                        return new ConfigureFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
                    }
                }

                // Reached when the current reader completes without throwing but produces no
                // configuration.
                return new ConfigureFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
            catch (FaultException<ConfigureFileErrorCode> fe)
            {
                if (releaseStream)
                    stream.Dispose();
                return new ConfigureFileResult(fe.Code);
            }
            catch
            {
                if (releaseStream)
                    stream.Dispose();
                return new ConfigureFileResult(ConfigureFileErrorCode.INVALID_CONFIGURE_FILE);
            }
        }

        /// <summary>
        /// 指定されたセンスファイルを指定されたファイル名に書き込みを行います
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <param name="configure">コンフィギュレーション情報</param>
        /// <returns>true:完了／false:失敗</returns>
        public static bool Write(string filePath, AbstractConfigureFile configure)
        {
            try
            {
                // FileMode.Create truncates an existing file, and the writer is constructed and
                // closed in one expression, so an exception from either lands in the catch below.
                new ConfigureFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), configure).Close();
                return true;
            }
            catch
            {
                // Removes whatever was created so a failed write leaves no partial file;
                // DeleteFile swallows its own errors, so the method still returns false.
                DeleteFile(filePath);
                return false;
            }
        }

        /// <summary>
        /// Best-effort removal: a file that does not exist is skipped and any exception from
        /// File.Delete is ignored.
        /// </summary>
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
