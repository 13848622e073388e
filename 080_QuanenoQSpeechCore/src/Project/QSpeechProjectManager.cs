/*
 * Chooses the reader or writer for a QSpeech project file by chip series, in either a past project
 * format or the current one. Each collection property builds a new collection on every access, so
 * no state is kept between calls. Reading first runs InitialProjectReader to learn whether the
 * file is in a past format and which series it may be for, then hands the file to the matching
 * reader. Writing and exporting look up the writer for the project's series, and the user file has
 * its own writer and reader.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Build;
using System;
using System.IO;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.Project
{
    public static class QSpeechProjectManager
    {
        #region Property

        /// <summary>
        /// 過去バージョンの読み込み
        /// </summary>
        internal static PastProjectReaderCollection PAST_PROJECT_READER_COLLECTION
        {
            get
            {
                return new PastProjectReaderCollection();
            }
        }

        /// <summary>
        /// バージョン2.0以降の読み込み
        /// </summary>
        internal static ProjectReaderCollection PROJECT_READER_COLLECTION
        {
            get
            {
                return new ProjectReaderCollection();
            }
        }

        /// <summary>
        /// 過去バージョンの保存
        /// </summary>
        internal static PastProjectWriterCollection PAST_PROJECT_WRITER_COLLECTION
        {
            get
            {
                return new PastProjectWriterCollection();
            }
        }

        /// <summary>
        /// 最新の保存
        /// </summary>
        internal static ProjectWriterCollection PROJECT_WRITER_COLLECTION
        {
            get
            {
                return new ProjectWriterCollection();
            }
        }

        #endregion

        #region Method

        public static void Write(string path, QSpeechProject qSpeechProject, bool saveNewProject = true)
        {
            // The past format is used only when the caller asks for it and a past writer exists
            // for the series. Otherwise the current writer is used, and a series with neither
            // writer is skipped without any error.
            if (!saveNewProject && PAST_PROJECT_WRITER_COLLECTION.ContainsKey(qSpeechProject.Chip.ICSeries))
            {
                PAST_PROJECT_WRITER_COLLECTION[qSpeechProject.Chip.ICSeries].Writer(path, qSpeechProject);
                return;
            }
            if (PROJECT_WRITER_COLLECTION.ContainsKey(qSpeechProject.Chip.ICSeries))
            {
                PROJECT_WRITER_COLLECTION[qSpeechProject.Chip.ICSeries].Writer(path, qSpeechProject);
            }
        }

        public static void Write(Stream stream, QSpeechProject qSpeechProject, bool releaseStream = true)
        {
            // Only the current format can go to a stream; releaseStream is handed on to the writer
            // unchanged.
            if (PROJECT_WRITER_COLLECTION.ContainsKey(qSpeechProject.Chip.ICSeries))
            {
                PROJECT_WRITER_COLLECTION[qSpeechProject.Chip.ICSeries].Writer(stream, qSpeechProject, releaseStream);
            }
        }

        public static QSpeechProject Read(string filePath, ChipSeries errorMessageSeries = ChipSeries.Unknow)
        {
            // Unknow becomes NY3AD here; the result serves both as the read default and in the
            // error text.
            ChipSeries defaultSeries = errorMessageSeries == ChipSeries.Unknow ? ChipSeries.NY3AD : errorMessageSeries;
            try
            {
                var reader = new InitialProjectReader();
                var initialInfos = reader.Read(filePath, defaultSeries);
                var guessSeries = ChipSeries.NY3AD;
                // With several candidate series and a caller-given series, that series is chosen
                // if it is among the candidates, else the guess stays NY3AD. Otherwise the first
                // candidate is taken; e.g. candidates NY3AB and NY3AC with no series given yield
                // NY3AB. An empty candidate array throws and ends in the E0004 error below.
                if (initialInfos.Item2.Length > 1 && errorMessageSeries != ChipSeries.Unknow)
                {
                    foreach (var chipSeries in initialInfos.Item2)
                    {
                        if (chipSeries == defaultSeries)
                        {
                            guessSeries = chipSeries;
                            break;
                        }
                    }
                }
                else
                {
                    guessSeries = initialInfos.Item2[0];
                }
                // Item1 true routes to the past-format readers and false to the current ones; a
                // series with no reader falls through to the throw.
                if (initialInfos.Item1)
                {
                    if (PAST_PROJECT_READER_COLLECTION.ContainsKey(guessSeries))
                    {
                        return PAST_PROJECT_READER_COLLECTION[guessSeries].Read(filePath, errorMessageSeries);
                    }
                }
                else
                {
                    if (PROJECT_READER_COLLECTION.ContainsKey(guessSeries))
                    {
                        return PROJECT_READER_COLLECTION[guessSeries].Read(filePath, errorMessageSeries);
                    }
                }
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), defaultSeries.GetDescription() + " "));
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Coded errors keep their message but are rethrown as a plain Exception, so the
                // fault type is lost.
                throw new Exception(ex.Message);
            }
            catch
            {
                // Every other failure becomes the same E0004 message naming the file and default
                // series. This includes the exception thrown just above inside the try.
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), defaultSeries.GetDescription() + " "));
            }
        }

        public static bool Export(ChipSeries chipSeries, string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true)
        {
            AbstractXmlProjectWriter writer = null;
            if (PROJECT_WRITER_COLLECTION.ContainsKey(chipSeries))
            {
                writer = PROJECT_WRITER_COLLECTION[chipSeries];
            }
            // False when no current writer is registered for the series.
            return writer != null && writer.Export(projectPath, outProjectDirectoryOrOutProjectPath, copyFile);
        }

        public static bool Export(string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true)
        {
            var detectSeries = AnalysisProjectSeries(projectPath);
            return detectSeries != null && Export(detectSeries.Value, projectPath, outProjectDirectoryOrOutProjectPath, copyFile);
        }

        public static ChipSeries? AnalysisProjectSeries(string filePath)
        {
            try
            {
                var reader = new InitialProjectReader();
                var initialInfos = reader.Read(filePath, ChipSeries.NY3AD);
                // Past-format files give null, so they cannot be exported through the path-only
                // overload; any read failure also gives null.
                if (initialInfos.Item1)
                {
                    return null;
                }
                return initialInfos.Item2[0];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ユーザーファイル書き込み
        /// </summary>
        /// <param name="userFilePath">ユーザーファイルパス</param>
        /// <param name="projectFilePath">プロジェクトファイルパス</param>
        /// <param name="qSpeechProject">プロジェクト情報</param>
        /// <param name="result">コンパイル結果</param>
        public static void WriteUserFile(string userFilePath, string projectFilePath, QSpeechProject qSpeechProject, BuildResult result)
        {
            // FileMode.Create replaces an existing file, and the using block closes the stream
            // even if writing fails.
            using (var stream = new FileStream(userFilePath, FileMode.Create, FileAccess.ReadWrite))
            {
                new UserFileWriter().Writer(stream, projectFilePath, qSpeechProject, result);
            }
        }

        /// <summary>
        /// ユーザーファイル読み込み
        /// </summary>
        /// <param name="userFilePath"></param>
        /// <returns></returns>
        public static Tuple<QuanenoRiffFileInfo.QuanenoRiffFileVersion, System.Collections.Generic.List<Tuple<string, int>>> ReadUserFile(string userFilePath)
        {
            return new UserFileReader().Read(userFilePath);
        }
        #endregion

    }
}
