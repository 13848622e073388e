/*
 * Implements ISpiEncoder by forwarding each call to the DomainApi object passed to the
 * constructor, mostly passing arguments straight through and returning the domain's result
 * unchanged. Build and CloneProjectFile also unpack the domain's result object into
 * LastErrorMessage and, for Build, LastWarningMessages, so callers read those properties after the
 * call returns. GetProjectInformation copies the domain's project details into a
 * SpiEncoderProjectInfo, and GetSupportFunction asks the domain only on its first call, then
 * returns the stored set.
 */
using System.Collections.Generic;
using Quaneno.Tools;
using Quaneno.QCode.Compiler.Service;
using System.Threading;
using Quaneno.QCode.Compiler;
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain;

namespace Quaneno.SpiEncoderInterface
{
    public class SpiEncoderAdapter : ISpiEncoder
    {
        /// <summary>
        /// Assigned once in the constructor; every operation below goes through this object.
        /// </summary>
        readonly DomainApi _domainAPI;

        /// <summary>
        /// This class assigns it only in Build and CloneProjectFile, so after any other call it
        /// still holds the message from the last of those two.
        /// </summary>
        public string LastErrorMessage { get; set; }

        /// <summary>
        /// Stays null until the first GetSupportFunction call; after that, every caller receives
        /// this same set instance, so changes one caller makes to it are seen by later callers.
        /// </summary>
        private HashSet<Quaneno.Tools.ToolFunction> cachedSupportFunctionSet = null;

        /// <summary>
        /// Starts as an empty array, so reading it before any Build yields an empty sequence rather
        /// than null; each Build replaces it.
        /// </summary>
        public IEnumerable<string> LastWarningMessages { get; private set; } = new string[] {};

        public SpiEncoderAdapter(DomainApi domainAPI)
        {
            _domainAPI = domainAPI;
        }

        public bool AddLEDStringSection(string projectFilePath, string ledFilePath, int alignment)
        {
            return _domainAPI.AddLEDStringSection(projectFilePath, ledFilePath, alignment);
        }

        /// <summary>
        /// A QCode section is stored through the domain's reserved-section call, with the same
        /// arguments.
        /// </summary>
        public bool AddQCodeSection(string projectFilePath, string sectionName, byte dataType, List<string> filePaths, int align)
        {
            return _domainAPI.AddReservedSection(projectFilePath, sectionName, dataType, filePaths, align);
        }

        public bool AddRecordSection(string inputProjectFilePath, int romSizeInByte, int alignmentInByte)
        {
            return _domainAPI.AddRecordSection(inputProjectFilePath, romSizeInByte, alignmentInByte);
        }

        public bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment)
        {
            return _domainAPI.AddVoiceTagSection(projectFilePath, romSize, alignment);
        }

        public bool Build(string inputProjectFilePath, string outputBinFilePath, IProgressHandler progress, CancellationToken cancel)
        {
            // The domain call takes one more argument than this method receives, and null is
            // passed for it.
            OperationResult_Third result = _domainAPI.Build(inputProjectFilePath, outputBinFilePath, progress, cancel, null);
            // A new list is built from the domain's warnings, so later changes to that collection
            // do not alter this property.
            this.LastWarningMessages = new List<string>(result.WarningMessage);
            this.LastErrorMessage = result.ErrorMessage;
            return result.Success;
        }

        public bool ChangeActionOption(string inputProjectFilePath, int timebase, int framerate)
        {
            // The int values are cast to ulong and ushort; in an unchecked context a framerate of
            // 70000 becomes 4464, and a negative timebase wraps to a very large ulong.
            return _domainAPI.ChangeActionOption(inputProjectFilePath, (ulong)timebase, (ushort)framerate);
        }

        public bool ChangeMIDIOption(string inputProjectFilePath, byte clock, byte spiAccessMode, bool embeddedFlash, byte[] xmlConfigData)
        {
            return _domainAPI.ChangeMIDIOption(inputProjectFilePath, clock, spiAccessMode, embeddedFlash, xmlConfigData);
        }

        public bool ChangeLedStrOption(string inputProjectFilePath, byte[] data)
        {
            return _domainAPI.ChangeLEDStripOption(inputProjectFilePath, data);
        }

        public bool ClearRecordSection(string inputProjectFilePath)
        {
            return _domainAPI.ClearRecordSection(inputProjectFilePath);
        }

        public bool CloneProjectFile(string inputProjectFilePath, string outputProjectFilePath, CancellationToken cancel)
        {
            OperationResult result = _domainAPI.CloneProjectFile(inputProjectFilePath, outputProjectFilePath);
            this.LastErrorMessage = result.ErrorMessage;
            return result.Success;
        }

        public List<string> ExamineBinFileWarning(string binFilePath)
        {
            return _domainAPI.ExamineBinFileWarning(binFilePath);
        }

        public bool GenerateEmptyProjectFile(string outputProjectFilePath, ChipFamily family)
        {
            return _domainAPI.GenerateEmptyProjectFile(outputProjectFilePath, family);
        }

        public int GetApiLevel()
        {
            return _domainAPI.GetApiLevel();
        }

        public SpiEncoderProjectInfo GetProjectInformation(string inputProjectFilePath,CancellationToken cancel )
        {
            var result = _domainAPI.GetProjectInformation(inputProjectFilePath);
            var spiEncoderResult = new SpiEncoderProjectInfo();
            spiEncoderResult.ChipFamily = result.ChipFamily;
            // True only when the domain lists more than one file path; a count of zero or one
            // gives false.
            spiEncoderResult.ContainsMultipleCyberonVR = result.MultiCyberonVoiceRecognitionFilePath.Count > 1;
            spiEncoderResult.PairingCode = result.PairingCode;
            spiEncoderResult.MelodyDatabaseFilePath = result.MelodyDatabaseFilePath;
            spiEncoderResult.SpiFlashSize = result.SpiFlashSize;
            spiEncoderResult.CyberonVoiceRecognitionFilePath = result.CyberonVoiceRecognitionFilePath;
            spiEncoderResult.AntiCopy = result.AntiCopy;
            spiEncoderResult.N25QSeriesOnly = result.N25QSeriesOnly;

            return spiEncoderResult;
        }

		public HashSet<ToolFunction> GetSupportFunction()
		{
            // The domain is queried only while nothing is stored yet; a null result would cause
            // the query to be repeated on the next call.
            if (cachedSupportFunctionSet == null)
            {
                cachedSupportFunctionSet = _domainAPI.GetSupportFunction();
            }

            return cachedSupportFunctionSet;
		}

        public bool NeedReBuild(string inputProjectFilePath,CancellationToken cancel)
        {
            return _domainAPI.NeedReBuild(inputProjectFilePath);
        }
    }
}
