/*
 * Reads and writes every signal file type through one entry point each. Read by path opens a
 * read-only FileStream and hands it to Read by stream. That overload sends CSV, CSV_SECOND and
 * BLNK input to text-oriented reader methods and everything else through a RIFF header probe that
 * picks a type-specific reader. Version faults, SignalFileErrorCode faults and other exceptions
 * end as a SignalFileResult with an error code, after a last try with the legacy VIX and VDX
 * readers. Write chooses a writer by the object's FileType and reports success as a Boolean.
 */
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Signal
{
    /// <summary>
    /// 訊號檔案管理員
    /// </summary>
    public static class SignalFileManager
    {
        /// <summary>
        /// Built anew on every access, so changing the returned array does not affect later
        /// callers.
        /// </summary>
        public static string[] SupportLogicAnalyzerTool => new string[]
        {
            "KingstVIS",
            "Saleae"
        };

        /// <summary>
        /// 讀取檔案
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static SignalFileResult Read(String filePath, SignalReadConfigure configure = null)
        {
            // The stream overload already turns its own failures into results, so these handlers
            // mostly see errors raised while opening the file, which become INVALID_FILE.
            try
            {
                // A missing path is reported as FILE_NOT_FOUND without opening anything.
                if (!File.Exists(filePath))
                    return new SignalFileResult(SignalFileErrorCode.FILE_NOT_FOUND, filePath);

                // The FileStream is opened here, so it is closed here too, even when
                // configure.ReleaseStream is false.
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    return Read(stream, configure);
            }
            catch (FaultException<Quaneno.Core.Files.FileFormatErrorCode> exception)
            {
                switch (exception.Code)
                {
                    case Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_OLD:
                        return new SignalFileResult(SignalFileErrorCode.FILE_FORMAT_OLD, filePath);
                    case Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_NEW:
                        return new SignalFileResult(SignalFileErrorCode.FILE_FORMAT_NEW, filePath);
                    default:
                        return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
                }
            }
            catch
            {
                return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
            }
        }

        /// <summary>
        /// 讀取文件
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static SignalFileResult Read(Stream stream, SignalReadConfigure configure = null)
        {
            // A null configure becomes a default SignalReadConfigure, so every later configure
            // access has an object to use.
            configure = configure ?? new SignalReadConfigure();
            // Empty for any stream that is not a FileStream, so results from memory streams carry
            // an empty path.
            var filePath = AnalyzeFilePath(stream);
            // Starts at 0, so the fallback below rewinds to the stream start if a failure comes
            // before a position is recorded.
            var tempPosition = 0L;
            try
            {
                var fileType = configure.FileType;

                // CSV (LED string text) input that starts with "RIFF" is really a saved LED strip
                // project and is read as LEDSTR instead. Any other four bytes are parsed as text.
                if (fileType == FileType.CSV)
                {
                    tempPosition = stream.Position;
                    var buffer = new Byte[4];
                    // A stream shorter than four bytes leaves the rest of the buffer zero, which
                    // never decodes to "RIFF", so such input goes to the text reader.
                    stream.Read(buffer, 0, 4);
                    // The probe rewinds so the chosen reader sees the same four bytes.
                    stream.Position = tempPosition;
                    if (Encoding.UTF8.GetString(buffer) != "RIFF")
                        return ReadLEDStringFile(stream, configure, new RangeProgressHandler(configure.TotalProgress, 0, 99));
                    fileType = FileType.LEDSTR;
                }

                // CSV_SECOND and BLNK skip the header probe entirely. Their handlers also wrap
                // TotalProgress in a OnceProgressHandler, unlike the CSV path.
                if (fileType == FileType.CSV_SECOND)
                    return ReadLogicAnalyzerFile(stream, configure, new RangeProgressHandler(new OnceProgressHandler(configure.TotalProgress), 0, 99));

                if(fileType == FileType.BLNK)
                    return ReadBlnkFile(stream, configure, new RangeProgressHandler(new OnceProgressHandler(configure.TotalProgress), 0, 99));

                // Recorded here because SignalFileReader advances the stream while reading the
                // header; the chosen reader and the fallback both start again from this position.
                tempPosition = stream.Position;

                // ReleaseStream is forced false so the probe keeps the stream open for the real
                // reader.
                var signalFileReader = new SignalFileReader(stream, new SignalReadConfigure { ReleaseStream = false });
                stream.Position = tempPosition;

                AbsSignalFileReader fileReader = null;
                // A type fixed by the caller must match the header. For example, FileType.VIX in
                // configure against a file whose header says VDX returns INVALID_FILE without
                // building a reader, and CSV input starting with "RIFF" must be an LEDSTR file.
                if ((fileType != FileType.Unknown) && (signalFileReader.Info.FileType.FileType != fileType))
                {
                    if(configure.ReleaseStream) stream.Dispose();
                    return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
                }

                // Header types without a case here leave fileReader null and fall through to
                // INVALID_FILE.
                switch (signalFileReader.Info.FileType.FileType)
                {
                    case FileType.S9X:
                        fileReader = new S9xFileReader(stream, configure);
                        break;
                    case FileType.S8LX:
                        fileReader = new S8lxFileReader(stream, configure);
                        break;
                    case FileType.VIX:
                        fileReader = new VixFileReader(stream, configure);
                        break;
                    case FileType.VDX:
                        fileReader = new VdxFileReader(stream, configure);
                        break;
                    case FileType.S8LM:
                        fileReader = new S8lmFileReader(stream, configure);
                        break;
                    case FileType.PDX:
                        fileReader = new PdxFileReader(stream, configure);
                        break;
                    case FileType.LEDSTR:
                        fileReader = new LEDStripFileReader(stream, configure);
                        break;
                    case FileType.LIX:
                        fileReader = new LixFileReader(stream, configure);
                        break;
                    case FileType.PIX:
                        fileReader = new PixFileReader(stream, configure);
                        break;
                }

                // A reader whose File stays null is treated as an invalid file, not as an
                // exception.
                if (fileReader?.File != null)
                {
                    if(configure.ReleaseStream) stream.Dispose();
                    return new SignalFileResult(fileReader.File);
                }

                if (configure.ReleaseStream) stream.Dispose();
                return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
            }
            catch (FaultException<Quaneno.Core.Files.FileFormatErrorCode> exception)
            {
                // Version faults, such as those raised when an info chunk's major version is above
                // or below the supported one, map to FILE_FORMAT_OLD or FILE_FORMAT_NEW. Other
                // codes become INVALID_FILE.
                if (configure.ReleaseStream) stream.Dispose();
                switch (exception.Code)
                {
                    case Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_OLD:
                        return new SignalFileResult(SignalFileErrorCode.FILE_FORMAT_OLD, filePath);
                    case Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_NEW:
                        return new SignalFileResult(SignalFileErrorCode.FILE_FORMAT_NEW, filePath);
                    default:
                        return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
                }
            }
            catch (FaultException<SignalFileErrorCode> exception)
            {
                // A SignalFileErrorCode fault carries its code straight into the result.
                if (configure.ReleaseStream) stream.Dispose();
                return new SignalFileResult(exception.Code, filePath);
            }
            catch
            {
                // Any other failure, for example a header the current readers cannot parse, falls
                // back to the legacy readers. Only VIX and VDX have a legacy reader.
                try
                {
                    // Rewinding lets the legacy probe read the same header the failed attempt
                    // started from. It also keeps the stream open, and the stream is rewound again
                    // for the chosen reader.
                    stream.Position = tempPosition;
                    var tempReader = new DefaultRiffFileReader(stream, new SignalReadConfigure { ReleaseStream = false });

                    stream.Position = tempPosition;
                    AbsQuanenoPastRiffFileReader AbsQuanenoPastRiffFileReader = null;
                    // File types are matched to the header's FormatId by their description. If
                    // several match, the last VIX or VDX reader built wins, and any other type
                    // leaves the reader null.
                    foreach (var fileType in Enum.GetValues(typeof(FileType)).Cast<FileType>().Where(fileType => (fileType.GetDescription() == tempReader.FormatId)))
                    {
                        switch (fileType)
                        {
                            case FileType.VIX:
                                AbsQuanenoPastRiffFileReader = new VixFilePastReader(stream, configure);
                                break;
                            case FileType.VDX:
                                AbsQuanenoPastRiffFileReader = new VdxFilePastReader(stream, configure);
                                break;
                        }
                    }

                    if (AbsQuanenoPastRiffFileReader?.File != null)
                    {
                        if (configure.ReleaseStream) stream.Dispose();
                        return new SignalFileResult(AbsQuanenoPastRiffFileReader.File);
                    }

                    if (configure.ReleaseStream) stream.Dispose();
                    return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
                }
                catch (FaultException<SignalFileErrorCode> exception)
                {
                    if (configure.ReleaseStream) stream.Dispose();
                    return new SignalFileResult(exception.Code, filePath);
                }
                catch
                {
                    if (configure.ReleaseStream) stream.Dispose();
                    return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
                }
            }
        }

        /// <summary>
        /// 寫入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="signalFile"></param>
        public static Boolean Write(String filePath, ISignalFile signalFile)
        {
            try
            {
                QuanenoRiffFileWriter writer = null;
                // Each case opens the target with FileMode.Create, which truncates an existing
                // file, before the writer is built. A cast that does not match the object's real
                // class throws, and the method returns false.
                switch (signalFile.FileType)
                {
                    case FileType.S9X:
                        writer = new S9xFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (S9xFile)signalFile);
                        break;
                    case FileType.S8LX:
                        writer = new S8lxFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (S8lxFile)signalFile);
                        break;
                    case FileType.VIX:
                        writer = new VixFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (VixFile)signalFile);
                        break;
                    case FileType.VDX:
                        writer = new VdxFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (VdxFile)signalFile);
                        break;
                    case FileType.S8LM:
                        writer = new S8lmFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (S8lmFile)signalFile);
                        break;
                    case FileType.PDX:
                        writer = new PdxFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (PdxFile)signalFile);
                        break;
                    case FileType.LEDSTR:
                        // LEDSTR is type-checked rather than cast, so a mismatched object leaves
                        // writer null and the method returns false.
                        if (signalFile is LEDStripFile file)
                        {
                            writer = new LEDStripFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), file);
                        }
                        break;
                    case FileType.LIX:
                        writer = new LixFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (LixFile)signalFile);
                        break;
                    case FileType.PIX:
                        writer = new PixFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), (PixFile)signalFile);
                        break;
                    default:
                        // Types without their own case are still written when the object is an
                        // LEDStripFile; anything else leaves writer null.
                        if (signalFile is LEDStripFile ledStripFile)
                        {
                            writer = new LEDStripFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), ledStripFile);
                        }
                        break;
                }

                // True means a writer was built and Close returned. Any exception from building or
                // closing lands in the catch and yields false.
                writer?.Close();
                return writer != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 讀取Led字串文字檔
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="configure"></param>
        /// <param name="handler"></param>
        private static SignalFileResult ReadLEDStringFile(Stream stream, SignalReadConfigure configure, IProgressHandler handler)
        {
            var filePath = AnalyzeFilePath(stream);
            try
            {
                // The reader is disposed when the using block ends, after the LEDStripFile has
                // been built from it.
                using (var reader = new LEDStripCommaSeparatedValuesFileReader(stream, configure, new RangeProgressHandler(handler, 0, 99)))
                {
                    return new SignalFileResult(new LEDStripFile(reader));
                }
            }
            catch (FaultException<SignalFileErrorCode> exception)
            {
                return new SignalFileResult(exception.Code, filePath);
            }
            catch
            {
                return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
            }
            finally
            {
                // The reader's handlers are bounded by 0 and 99, and this finally reports 100
                // itself on success and failure alike.
                configure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// 讀取邏輯分析儀格式檔
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="configure"></param>
        /// <param name="handler"></param>
        private static SignalFileResult ReadLogicAnalyzerFile(Stream stream, SignalReadConfigure configure, IProgressHandler handler)
        {
            var filePath = AnalyzeFilePath(stream);
            try
            {
                // This reader requires a LogicAnalyzerFileReadConfigure. A plain
                // SignalReadConfigure with FileType CSV_SECOND throws here and ends as
                // INVALID_FILE.
                if (!(configure is LogicAnalyzerFileReadConfigure lrc))
                    throw new Exception("set configure not support this function.");

                using (var reader = new LogicAnalyzerFileReader(stream, lrc, new RangeProgressHandler(handler, 0, 99)))
                {
                    return new SignalFileResult(new LogicAnalyzerFile(reader));
                }
            }
            catch(FaultException<SignalFileErrorCode> exception)
            {
                return new SignalFileResult(exception.Code, filePath);
            }
            catch
            {
                return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
            }
            finally
            {
                configure.TotalProgress.ProgressChange(100); 
            }
        }

        /// <summary>
        /// 讀取Blnk file
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="configure"></param>
        /// <param name="handler"></param>
        private static SignalFileResult ReadBlnkFile(Stream stream, SignalReadConfigure configure, IProgressHandler handler)
        {
            var filePath = AnalyzeFilePath(stream);
            try
            {
                // This reader requires a BlnkFileReadConfigure. Any other configure with FileType
                // BLNK throws here and is reported as INVALID_FILE.
                if (!(configure is BlnkFileReadConfigure brc))
                    throw new Exception("set configure not support this function.");

                using (var reader = new BlnkFileReader(stream, brc, new RangeProgressHandler(handler, 0, 99)))
                {
                    return new SignalFileResult(new BlnkFile(reader));
                }
            }
            catch (FaultException<SignalFileErrorCode> exception)
            {
                return new SignalFileResult(exception.Code, filePath);
            }
            catch
            {
                return new SignalFileResult(SignalFileErrorCode.INVALID_FILE, filePath);
            }
            finally
            {
                configure.TotalProgress.ProgressChange(100);
            }
        }

        /// <summary>
        /// 分析檔案路徑
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static String AnalyzeFilePath(Stream stream)
        {
            // Only a FileStream exposes a name; other streams give String.Empty.
            if (!(stream is FileStream fileStream))
                return String.Empty;

            return fileStream.Name;
        }
    }
}
