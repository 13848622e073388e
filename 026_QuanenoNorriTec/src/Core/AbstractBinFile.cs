/*
 * Converts one input project file into a binary output in two overridable stages. Convert records
 * the input path, then runs LoadProjectFile and OutputBinFile in that order and stops at the first
 * one that returns false. Both stages succeed by default, so derived classes do the real work.
 * They report problems through AddConvertedMessage, which fills the error and warning lists handed
 * to each ConverterResult, and they can call GetOutputFilePath to build the target path from the
 * recorded input path.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.ActionConverter;
using Quaneno.ActionConverter.Action;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractBinFile : IConverter
    {
        protected bool encrypt = true;
        protected string currentFilePath = string.Empty;
        protected string outputDirectoryPath = string.Empty;
        /// <summary>
        /// Nothing here clears this list or the warning list, so a second Convert on the same
        /// instance still carries the first run's messages.
        /// </summary>
        protected List<IMessage> errorMessages = new List<IMessage>();
        protected bool isOutputListFile;
        protected List<IMessage> warningMessages = new List<IMessage>();
        protected ulong romSize;

        #region IBinFile Members

        public bool Encrypt
        {
            get { return encrypt; }
            set { encrypt = value; }
        }

        public bool IsOutputListFile
        {
            get { return isOutputListFile; }
            set { isOutputListFile = value; }
        }

        public string CurrentFilePath
        {
            get { return currentFilePath; }
        }

        /// <summary>
        /// GetOutputFilePath joins this to the file name by plain concatenation, so it needs a
        /// trailing separator: "out\" with input "song.prj" and ".bin" gives "out\song.bin", while
        /// "out" gives "outsong.bin".
        /// </summary>
        public string OutputDirectoryPath
        {
            set { outputDirectoryPath = value; }
        }

        public ulong RomSize
        {
            get { return romSize; }
        }

        #endregion

        #region IConverter Members

        /// <summary>
        /// The status depends only on the stage return values. A stage that logs errors but returns
        /// true still gives Success, and a false from LoadProjectFile means OutputBinFile never
        /// runs.
        /// </summary>
        public ConverterResult Convert(string filePath)
        {
            currentFilePath = filePath;
            if (!LoadProjectFile())
            {
                return new ConverterResult(ConverterResults.Fail, warningMessages, errorMessages);
            }
            if (!OutputBinFile())
            {
                return new ConverterResult(ConverterResults.Fail, warningMessages, errorMessages);
            }
            return new ConverterResult(ConverterResults.Success, warningMessages, errorMessages);
        }

        #endregion

        protected virtual bool LoadProjectFile()
        {
            return true;
        }

        protected virtual bool OutputBinFile()
        {
            return true;
        }

        /// <summary>
        /// Logs an error and returns an empty string when a configured directory is missing. The
        /// extension should include its dot: ChangeExtension tolerates a missing dot, but the
        /// directory branch appends the extension as given.
        /// </summary>
        protected virtual string GetOutputFilePath(string extension)
        {
            string outputPath = string.Empty;
            string errorMsg = string.Empty;
            if (outputDirectoryPath != string.Empty)
            {
                if (Directory.Exists(outputDirectoryPath))
                {
                    outputPath = outputDirectoryPath + Path.GetFileNameWithoutExtension(currentFilePath) + extension;
                }
                else
                {
                    errorMsg = "Output directory is not exist!";
                    AddConvertedMessage(Severity.Error, errorMsg, -1, -1, false);
                    return string.Empty;
                }
            }
            else
            {
                // With no directory the output sits beside the input, e.g. "a\b.prj" with ".bin"
                // becomes "a\b.bin".
                outputPath = Path.ChangeExtension(currentFilePath, extension);
            }

            // An existing file at the target is deleted before the caller writes, so the previous
            // output is gone even if writing later fails.
            if (File.Exists(outputPath))
            {
                File.Delete(outputPath);
            }
            return outputPath;
        }

        /// <summary>
        /// Tags the message with the input's file name only and appends it to the error or warning
        /// list by severity; other severities are dropped, and trackIdx and time are not used. With
        /// isChecked true, a message whose text and file name are already in that list is skipped;
        /// with false, duplicates are kept.
        /// </summary>
        protected void AddConvertedMessage(Severity type, string message, int trackIdx, double time, bool isChecked)
        {
            bool isEqual = false;
            SignalMessage signalMsg = new SignalMessage(type, message);
            signalMsg.FilePath = Path.GetFileName(currentFilePath);
            if (type == Severity.Error)
            {
                if (isChecked)
                {
                    for (int i = 0; i < errorMessages.Count; i++)
                    {
                        if (errorMessages[i].Message == signalMsg.Message && errorMessages[i].FilePath == signalMsg.FilePath)
                        {
                            isEqual = true;
                            break;
                        }
                    }
                }
                if (!isEqual)
                {
                    errorMessages.Add(signalMsg);
                }
            }
            else if (type == Severity.Warning)
            {
                if (isChecked)
                {
                    for (int i = 0; i < warningMessages.Count; i++)
                    {
                        if (warningMessages[i].Message == signalMsg.Message && warningMessages[i].FilePath == signalMsg.FilePath)
                        {
                            isEqual = true;
                            break;
                        }
                    }
                }
                if (!isEqual)
                {
                    warningMessages.Add(signalMsg);
                }
            }
        }
    }
}
