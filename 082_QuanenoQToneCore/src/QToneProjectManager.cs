using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Qtone Project Manager
    /// </summary>
    public static class QToneProjectManager
    {
        /// <summary>
        /// QTone Project Reader Collection
        /// </summary>
        internal static ProjectReaderCollection PROJECT_READER_COLLECTION
        {
            // A new collection is built on every access. Checking ContainsKey and then indexing in
            // the same method therefore builds two separate instances.
            get
            {
                return new ProjectReaderCollection();
            }
        }
        /// <summary>
        /// QTone Project Writer Collection
        /// </summary>
        internal static ProjectWriterCollection PROJECT_WRITER_COLLECTION
        {
            get
            {
                return new ProjectWriterCollection();
            }
        }
       /// <summary>
       /// Read Project
       /// </summary>
       /// <param name="filePath"></param>
       /// <param name="errorMessageSeries"></param>
       /// <returns></returns>
       /// <exception cref="Exception">Project Series Not Found</exception>
       public static QToneProject Read(string filePath, ChipSeries errorMessageSeries = ChipSeries.NY2A)
       {
           // The first pass only detects the chip series. The full read is then handed to the
           // reader registered for that series.
           try
           {
               InitialProjectReader initialFileReader = new InitialProjectReader();
               ChipSeries chipSeries = initialFileReader.Read(filePath);
               if (PROJECT_READER_COLLECTION.ContainsKey(chipSeries))
               {
                   return PROJECT_READER_COLLECTION[chipSeries].Read(filePath, errorMessageSeries);
               }
               else
                   throw new Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), EnumEx.GetDescription(errorMessageSeries) + " "));
           }
           catch (FaultException<ErrorCode> fe)
           {
               throw new Exception(fe.Message);
           }
           catch
           {
               throw new Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(filePath), EnumEx.GetDescription(errorMessageSeries) + " "));
           }
       }
       /// <summary>
       /// Analysis Project Chip Series
       /// </summary>
       /// <param name="filePath"></param>
       /// <returns></returns>
       public static ChipSeries? AnalysisProjectSeries(string filePath)
       {
           // Detection failure of any kind gives null rather than an exception. Callers treat null
           // as an unknown series.
           try
           {
               InitialProjectReader initialFileReader = new InitialProjectReader();
               return initialFileReader.Read(filePath);
           }
           catch
           {
               return null;
           }
       }
       /// <summary>
       /// Write File by File Path
       /// </summary>
       /// <param name="filePath"></param>
       /// <param name="project"></param>
       public static void Write(
           string filePath, QToneProject project)
       {
           // A project whose series has no registered writer is skipped without error, and no file
           // is written.
           if (PROJECT_WRITER_COLLECTION.ContainsKey(project.Chip.ICSeries))
           {
               PROJECT_WRITER_COLLECTION[project.Chip.ICSeries].Write(filePath, project);
           }
       }
       /// <summary>
       /// Write File by Stream
       /// </summary>
       /// <param name="stream"></param>
       /// <param name="project"></param>
       /// <param name="releaseStream"></param>
       public static void Write(
           Stream stream, QToneProject project, bool releaseStream = true)
       {
           // The same as the path overload: an unregistered series writes nothing. Whether the
           // stream is released is left to the writer, which receives releaseStream.
           if (PROJECT_WRITER_COLLECTION.ContainsKey(project.Chip.ICSeries))
           {
               PROJECT_WRITER_COLLECTION[project.Chip.ICSeries].Write(stream, project, releaseStream);
           }
       }

       /// <summary>
       /// Export QTOld Project (new format) To Flash (new format)
       /// </summary>
       /// <param name="chipSeries">chip series of the project</param>
       /// <param name="projectPath">inProjectPath</param>
       /// <param name="outProjectDirectoryOrOutProjectPath">outDirectory</param>
       /// <param name="copyFile">copy source file</param>
       /// <param name="outputResourceDirectory">csv,id.sty Resource File output directory</param>
       /// <returns>File result, if file false mean copy File error or ToOld file transform error.</returns>
       public static bool Export(
           ChipSeries chipSeries, string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true, string outputResourceDirectory = "")
       {
           // Returns false, without attempting an export, when the series has no registered
           // writer.
           return PROJECT_WRITER_COLLECTION.ContainsKey(chipSeries)
               && PROJECT_WRITER_COLLECTION[chipSeries].Export(projectPath, outProjectDirectoryOrOutProjectPath, copyFile, outputResourceDirectory);
       }

       /// <summary>
       /// Export QTOld Project (new format) To Flash (new format)
       /// </summary>
       /// <param name="projectPath">inProjectPath</param>
       /// <param name="outProjectDirectoryOrOutProjectPath">outDirectory</param>
       /// <param name="copyFile">copy source file</param>
       /// <param name="outputResourceDirectory">csv,id.sty Resource File output directory</param>
       /// <returns>File result, if file false mean copy File error or ToOld file transform error.</returns>
       public static bool Export(
        string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true, string outputResourceDirectory = "")
       {
           // The series is detected from the file itself. A file whose series cannot be detected
           // makes the export return false.
           ChipSeries? chipSeries = AnalysisProjectSeries(projectPath);
           return chipSeries.HasValue && Export(chipSeries.Value, projectPath, outProjectDirectoryOrOutProjectPath, copyFile, outputResourceDirectory);
       }
    }
}
