/*
 * Drives a file conversion as a fixed chain of overridable steps. Each Convert overload records
 * the current path, then calls LoadFile, then a ConvertFlow that runs Parse, an output step and,
 * when IsOutputListFile is set, OutputListFile; it stops at the first step that returns false. The
 * base steps all succeed without doing anything, so subclasses supply the real work. The warning
 * and error lists belong to the instance and are never cleared, so messages from earlier calls
 * stay in later results. Helpers build output paths, record messages with optional deduplication,
 * write byte data and encrypt an output file in place.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.ActionConverter.Action;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.ActionConverter
{
    public abstract class AbstractConverter : IConverter
    {
        protected string OutputFilePath { get; set; } = string.Empty;
        protected List<IMessage> WarningMessages { get; set; } = new List<IMessage>();
        protected List<IMessage> ErrorMessages { get; set; } = new List<IMessage>();

        public string CurrentFilePath { get; protected set; } = string.Empty;
        public string OutputDirectoryPath { protected get; set; } = string.Empty;
        public bool IsOutputListFile { get; set; } = false;
        public bool Encrypt { get; set; } = true;

        protected AbstractConverter()
        {
        }

        /// <summary>
        /// The base class always reports zero here.
        /// </summary>
        public ulong RomSize => 0;

        /// <summary>
        /// Any stops at the first path whose conversion fails, so the paths after it are not
        /// converted and the result is Fail. Both outcomes return the shared message lists, which
        /// hold messages from every path converted so far.
        /// </summary>
        public virtual ConverterResult Convert(List<string> paths)
        {
            return paths.Any(path => Convert(path).Result == ConverterResults.Fail)
                ? new ConverterResult(ConverterResults.Fail, WarningMessages, ErrorMessages)
                : new ConverterResult(ConverterResults.Success, WarningMessages, ErrorMessages);
        }

        public virtual ConverterResult Convert(string path)
        {
            // Set before loading because GetOutputFilePath and AddConvertedMessage read
            // CurrentFilePath to name the output and tag messages.
            CurrentFilePath = path;

            if (!LoadFile()) return new ConverterResult(ConverterResults.Fail, WarningMessages, ErrorMessages);

            // convert to data
            if (!ConvertFlow()) return new ConverterResult(ConverterResults.Fail, WarningMessages, ErrorMessages);
            
            return new ConverterResult(ConverterResults.Success, WarningMessages, ErrorMessages);
        }

        public virtual ConverterResult Convert(string path, out List<byte> convertedData)
        {
            CurrentFilePath = path;
            // Assigned first so the out value is an empty list, not unassigned, when loading
            // fails.
            convertedData = new List<byte>();
            if (!LoadFile()) return new ConverterResult(ConverterResults.Fail, WarningMessages, ErrorMessages);

            // convert to data
            if (!ConvertFlow(out convertedData)) return new ConverterResult(ConverterResults.Fail, WarningMessages, ErrorMessages);

            return new ConverterResult(ConverterResults.Success, WarningMessages, ErrorMessages);
        }

        protected virtual bool ConvertFlow()
        {
            // Each step runs only if the one before it succeeded, and the optional list file is
            // written last.
            if (!Parse()) return false;

            if (!OutputConvertedFile()) return false;

            if (IsOutputListFile)
            {
                if (!OutputListFile()) return false;
            }

            return true;
        }

        protected virtual bool ConvertFlow(out List<byte> convertedData)
        {
            convertedData = new List<byte>();
            if (!Parse()) return false;

            // Here the converted result comes back as bytes through the out value, where
            // ConvertFlow() writes it with OutputConvertedFile instead.
            if (!OutputConvertedData(out convertedData)) return false;

            if (IsOutputListFile)
            {
                if (!OutputListFile()) return false;
            }

            return true;
        }

        /// <summary>
        /// Subclasses need to override when implementing custom analysis logic.
        /// </summary>
        /// <returns>True means file loading succeeded, false means failed</returns>
        protected virtual bool LoadFile()
        {
            return true;
        }

        /// <summary>
        /// Subclasses need to override when implementing custom analysis logic.
        /// </summary>
        /// <returns>True means parsing succeeded, false means parsing failed</returns>
        protected virtual bool Parse()
        {
            return true;
        }

        /// <summary>
        /// Converted data output
        /// </summary>
        /// <returns>True means output succeeded, false means output failed</returns>
        protected virtual bool OutputConvertedData(out List<byte> convertedData)
        {
            convertedData = new List<byte>();
            return true;
        }

        /// <summary>
        /// Subclasses need to override when implementing custom analysis logic.
        /// </summary>
        /// <returns>True means output succeeded, false means output failed</returns>
        protected virtual bool OutputConvertedFile()
        {
            return true;
        }

        /// <summary>
        /// Subclasses need to override when implementing custom analysis logic.
        /// </summary>
        /// <returns>True means output succeeded, false means output failed</returns>
        protected virtual bool OutputListFile()
        {
            return true;
        }

        /// <summary>
        /// Builds the output path, either inside OutputDirectoryPath or beside the input with the
        /// extension replaced, and deletes any file already at that path. The directory and file
        /// name are joined with no separator, so OutputDirectoryPath must end with one: out\ plus
        /// input a\song.txt and extension .bin gives out\song.bin.
        /// </summary>
        protected virtual string GetOutputFilePath(string extension)
        {
            string myOutputFilePath;
            if (OutputDirectoryPath != string.Empty)
            {
                if (Directory.Exists(OutputDirectoryPath))
                    myOutputFilePath = OutputDirectoryPath + Path.GetFileNameWithoutExtension(CurrentFilePath) + extension;
                else
                {
                    // A missing directory records an error and returns an empty string, which
                    // callers must check before writing.
                    var exceptionMessage = "Output directory is not exist!";
                    AddConvertedMessage(Severity.Error, exceptionMessage, -1, -1, false);
                    return string.Empty;
                }
            }
            else
            {
                // With no directory set, a\song.txt with extension .bin becomes a\song.bin in the
                // same folder.
                myOutputFilePath = Path.ChangeExtension(CurrentFilePath, extension);
            }

            if (File.Exists(myOutputFilePath)) File.Delete(myOutputFilePath);

            return myOutputFilePath;
        }

        /// <summary>
        /// Adds a message tagged with the file name of CurrentFilePath to the error or warning list
        /// by severity, and any other severity is not recorded. When isChecked is true, a message
        /// whose text and file name match one already in that list is skipped.
        /// </summary>
        protected void AddConvertedMessage(Severity type, string message, int trackIdx, double time, bool isChecked)
        {
            bool isExists = false;
            // The message text is stored as given, so the duplicate check compares the message
            // strings.
            var convertedMessage = new SignalMessage(type, message)
            {
                FilePath = Path.GetFileName(CurrentFilePath)
            };

            switch (type)
            {
                case Severity.Error:
                    if (isChecked && (ErrorMessages.Any(t => t.Message == convertedMessage.Message
                                                                && t.FilePath == convertedMessage.FilePath)))
                        isExists = true;

                    if (!isExists)
                        ErrorMessages.Add(convertedMessage);
                    break;

                case Severity.Warning:
                    if (isChecked && (WarningMessages.Any(t => t.Message == convertedMessage.Message
                                                                 && t.FilePath == convertedMessage.FilePath)))
                        isExists = true;

                    if (!isExists)
                        WarningMessages.Add(convertedMessage);
                    break;
            }
        }

        protected bool WriteDataToFile(BinaryWriter fileWriter, Data data)
        {
            // dump the buffer into the file
            if (data.Count <= 0) return false;

            // Writes one byte per call. Empty data writes nothing and reports false.
            foreach (byte t in data)
            {
                fileWriter.Write(t);
            }
            return true;
        }


        /// <summary>
        /// Encrypts into a temporary file, then deletes the original and moves the temporary file
        /// into its place, since the move needs the destination path to be free.
        /// </summary>
        protected virtual void EncryptConverterFile(string filePath)
        {
            var tempFilePath = TempFileManager.RequestTempFilePath("tmp");
            Cryptor.EncryptFile(filePath, tempFilePath, (Quaneno.Core.Version)null);
            File.Delete(filePath);
            File.Move(tempFilePath, filePath);
        }
    }
}
