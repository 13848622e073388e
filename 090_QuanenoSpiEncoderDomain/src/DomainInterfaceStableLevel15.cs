/*
 * Declares the loader's error codes and the contract used to call the encoder across the domain
 * boundary. The contract is a chain of internal interfaces, levels 6 to 30. Each level re-lists
 * every lower level as a base and adds new methods or overloads. SelfLoader casts the one remote
 * instance to every level, so a caller can tell which calls exist by which casts succeed. Build
 * keeps being extended under new names, from a handler-less Build up to Build_Tenth. From level
 * 22_2, cancellation goes through a token source that is created inside the remote domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Domain
{
    public enum LoadErrorCode
    {
        /// <summary>
        /// First member, so it is the enum's default value (0); SelfLoader's success results do not
        /// assign ErrorCode at all.
        /// </summary>
        Success,
        /// <summary>
        /// Returned by GetInstalledDir when no tool info is found, and by Load_MP3Like when the
        /// directory or DLL is missing.
        /// </summary>
        NotInstall,
        /// <summary>
        /// Returned both for a tool version below 1.10 and for an install directory that lacks the
        /// DLL.
        /// </summary>
        VersonTooOld,
        /// <summary>
        /// Returned when creating, unwrapping or casting the remote instance throws; the result
        /// still carries the created domain.
        /// </summary>
        LoadDllError,
    }

    /// <summary>
    /// Public so that it can pass both ways across the boundary: it comes from
    /// CreateCancelSourceInDomain and is handed back to Build_Sixth and later Build calls. GetToken
    /// is a method, so the token is fetched through the proxy.
    /// </summary>
    public interface ICancellationTokenSource : IDisposable
    {
        void Cancel();
        System.Threading.CancellationToken GetToken();
    }

    /// <summary>
    /// Lowest level that SelfLoader probes; every other level inherits it, so any instance that
    /// passes a higher cast also exposes these members.
    /// </summary>
    internal interface IDomainApiLevel6
    {
        bool ExportProject(string inputProjectFilePath, string outputDirectory);
        /// <summary>
        /// Has no progress handler; level 7_2 adds an overload under the same name that takes one.
        /// </summary>
        OperationResult Build(string inputProjectFilePath, string outputProjectFilePath);

        OperationResult CloneProjectFile(string inputProjectFilePath, string outputProjectFilePath);
        bool NeedReBuild(string inputProjectFilePath);
        List<string> ExamineBinFileWarning(string inputBinFilePath);
        bool GenerateEmptyProjectFile(string outputProjectFilePath, ChipFamily family);
        bool ClearCyberonVoiceRecognitionSection(string projectFilePath);
        bool AddCyberonVoiceRecognitionSection(string projectFilePath, string inputCyberonVoiceRecognitionFilePath, bool voiceRecognitionAdapt);
        bool AddStep(string projectFilePath, int sentenceKey, int sectionType, int sectionIndex);
        bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor);
        bool ClearStep(string projectFilePath);
        bool ClearVoiceSection(string projectFilePath);
        /// <summary>
        /// Later levels add GetProjectInformation_Second through _Seventh, each with its own result
        /// type, next to this one rather than in place of it.
        /// </summary>
        GetProjectInformationResult_First GetProjectInformation_First(string intputProjectFilePath);

        bool GenerateQMIDIDemoProjectFile(string melodyDatabaseFilePath, string outputProjectFilePath, ChipFamily family);
    }
    /// <summary>
    /// The new Build differs from the level-6 one only by the extra IProgressHandler, so both stay
    /// callable and overload resolution picks by argument count.
    /// </summary>
    internal interface IDomainApiLevel7_2 : IDomainApiLevel6
    {
        OperationResult Build(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler);
    }
    /// <summary>
    /// Re-listing IDomainApiLevel6 even though IDomainApiLevel7_2 already inherits it is legal C#
    /// and adds no members; every later level repeats its whole ancestry the same way.
    /// </summary>
    internal interface IDomainApiLevel8 : IDomainApiLevel7_2, IDomainApiLevel6
    {
        /// <summary>
        /// Overload with an options dictionary. Because the call crosses an AppDomain boundary,
        /// each value in the dictionary must be serializable or a MarshalByRefObject for remoting
        /// to pass it.
        /// </summary>
        bool AddVoiceSection(string projectFilePath, string filePath, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth, VoiceEncodingFactor factor, Dictionary<string, object> options);
    }
    /// <summary>
    /// Adds a record section described by a ROM size and an alignment, with its own clear call.
    /// </summary>
    internal interface IDomainApiLevel9 : IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool ClearRecordSection(string projectFilePath);
        bool AddRecordSection(string projectFilePath, int romSize, int alignment);
    }
    /// <summary>
    /// Adds only the second project-information query, with its own result type.
    /// </summary>
    internal interface IDomainApiLevel10 : IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        GetProjectInformationResult_Second GetProjectInformation_Second(string intputProjectFilePath);
    }
    /// <summary>
    /// Adds only the third project-information query.
    /// </summary>
    internal interface IDomainApiLevel11 : IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        GetProjectInformationResult_Third GetProjectInformation_Third(string intputProjectFilePath);
    }
    /// <summary>
    /// Adds mute and action sections with their clear calls, and a call to change the melody
    /// database that takes a MIDI file count.
    /// </summary>
    internal interface IDomainApiLevel12 : IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool AddMuteSection(string projectFilePath, int mute);
        bool ClearMuteSection(string projectFilePath);

        bool ChangeMelodyDatabase(string projectFilePath, string filePath, int midiFileCount);

        bool ClearActionSection(string projectFilePath);
        bool AddActionSection(string projectFilePath, string filePath);
    }
    /// <summary>
    /// Adds the fourth project-information query and action timing options, given as a ulong time
    /// base and a ushort frame rate.
    /// </summary>
    internal interface IDomainApiLevel13 : IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        GetProjectInformationResult_Fourth GetProjectInformation_Fourth(string intputProjectFilePath);
        bool ChangeActionOption(string projectFilePath, ulong timeBase, ushort frameRate);
    }
    /// <summary>
    /// Build_Second has the same parameters as the level-7_2 Build; C# cannot overload on return or
    /// level alone, so a new method name is the only way to add it.
    /// </summary>
    internal interface IDomainApiLevel14 : IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        OperationResult Build_Second(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler);
    }
    /// <summary>
    /// Adds a system-clock setter taking one byte, and a voice tag section sized like the record
    /// section (ROM size and alignment).
    /// </summary>
    internal interface IDomainApiLevel15 : IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool ChangeSystemClock(string projectFilePath, byte systemClock);
        bool AddVoiceTagSection(string projectFilePath, int romSize, int alignment);
        bool ClearVoiceTagSection(string projectFilePath);
    }
    /// <summary>
    /// Adds an LED string section built from a single file with an alignment.
    /// </summary>
    internal interface IDomainApiLevel16_2 : IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool AddLEDStringSection(string projectFilePath, string filePath, int alignment);
        bool ClearLEDStringSection(string projectFilePath);
    }
    /// <summary>
    /// Adds only the fifth project-information query.
    /// </summary>
    internal interface IDomainApiLevel17 : IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        GetProjectInformationResult_Fifth GetProjectInformation_Fifth(string intputProjectFilePath);
    }
    /// <summary>
    /// Build_Third repeats the handler-taking Build signature under yet another name.
    /// </summary>
    internal interface IDomainApiLevel18 : IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        OperationResult Build_Third(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler);
    }
    /// <summary>
    /// Build_Fourth again has the same signature as Build_Third.
    /// </summary>
    internal interface IDomainApiLevel19 : IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        OperationResult Build_Fourth(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler);
    }
    /// <summary>
    /// Adds a user-defined section from a single file; level 25 overloads it for a list of files.
    /// </summary>
    internal interface IDomainApiLevel20 : IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool AddUserDefinedSection(string projectFilePath, string filePath, int alignment);
        bool ClearUserDefinedSection(string projectFilePath);
    }
    /// <summary>
    /// Build_Fifth is the first Build to return OperationResult_Second instead of OperationResult.
    /// </summary>
    internal interface IDomainApiLevel21 : IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        OperationResult_Second Build_Fifth(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler);
    }
    /// <summary>
    /// Callers get a cancellation source with CreateCancelSourceInDomain and pass it to
    /// Build_Sixth. Because the source comes from the remote side, it stays usable there when
    /// handed back.
    /// </summary>
    internal interface IDomainApiLevel22_2 : IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        ICancellationTokenSource CreateCancelSourceInDomain();
        OperationResult_Second Build_Sixth(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel);
    }
    /// <summary>
    /// ChangeMIDIOption here takes separate byte and bool settings; level 26 adds an overload that
    /// takes one config string. Build_Seventh switches the return type to OperationResult_Third.
    /// </summary>
    internal interface IDomainApiLevel23 : IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool ChangeMIDIOption(string projectFilePath, byte systemClock, byte spiAccessMode, bool isEmbeddedFlash);
        OperationResult_Third Build_Seventh(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel);
    }
    /// <summary>
    /// Adds only the sixth project-information query.
    /// </summary>
    internal interface IDomainApiLevel24 : IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        GetProjectInformationResult_Sixth GetProjectInformation_Sixth(string intputProjectFilePath);
    }
    /// <summary>
    /// Adds list-of-files overloads for the user-defined, action and voice-recognition sections
    /// next to the single-file versions from lower levels, plus an LED strip section that takes a
    /// list from the start.
    /// </summary>
    internal interface IDomainApiLevel25 : IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool AddLEDStripSection(string projectFilePath, List<string> filePaths, int alignment);
        bool ClearLEDStripSection(string projectFilePath);

        bool AddUserDefinedSection(string projectFilePath, List<string> filePaths, int alignment);

        bool AddActionSection(string projectFilePath, List<string> filePaths);

        bool AddCyberonVoiceRecognitionSection(string projectFilePath, List<string> inputCyberonVoiceRecognitionFilePath, bool voiceRecognitionAdapt);
        OperationResult_Third Build_Eighth(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel);
    }
    /// <summary>
    /// Adds only a string-config overload of ChangeMIDIOption.
    /// </summary>
    internal interface IDomainApiLevel26 : IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool ChangeMIDIOption(string projectFilePath, string midiConfig);
    }
    /// <summary>
    /// Adds Build_Ninth and an LED strip option setter taking one config string.
    /// </summary>
    internal interface IDomainApiLevel27 : IDomainApiLevel26, IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        OperationResult_Third Build_Ninth(string inputProjectFilePath, string outputProjectFilePath, IProgressHandler handler, ICancellationTokenSource cancel);
        bool ChangeLEDStripOption(string projectFilePath, string ledStripConfig);
    }
    /// <summary>
    /// Reserved sections are added with a name and a dataType byte, but cleared by dataType alone,
    /// so the clear call does not use the section name.
    /// </summary>
    internal interface IDomainApiLevel28 : IDomainApiLevel27, IDomainApiLevel26, IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool AddReservedSection(string projectFilePath, string sectionName, byte dataType, List<string> filePaths, int alignment);
        bool ClearReservedSection(string projectFilePath, byte dataType);
        GetProjectInformationResult_Seventh GetProjectInformation_Seventh(string intputProjectFilePath);
    }
    /// <summary>
    /// Adds only a voice option setter taking one config string.
    /// </summary>
    internal interface IDomainApiLevel29 : IDomainApiLevel28, IDomainApiLevel27, IDomainApiLevel26, IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        bool ChangeVoiceOption(string projectFilePath, string voiceConfig);
    }
    internal interface IDomainApiLevel30 : IDomainApiLevel29, IDomainApiLevel28, IDomainApiLevel27, IDomainApiLevel26, IDomainApiLevel25, IDomainApiLevel24, IDomainApiLevel23, IDomainApiLevel22_2, IDomainApiLevel21, IDomainApiLevel20, IDomainApiLevel19, IDomainApiLevel18, IDomainApiLevel17, IDomainApiLevel16_2, IDomainApiLevel15, IDomainApiLevel14, IDomainApiLevel13, IDomainApiLevel12, IDomainApiLevel11, IDomainApiLevel10, IDomainApiLevel9, IDomainApiLevel8, IDomainApiLevel7_2, IDomainApiLevel6
    {
        /// <summary>
        /// Stream derives from MarshalByRefObject, so the caller's log stream is passed as a proxy
        /// and every write to it crosses back over the domain boundary.
        /// </summary>
        OperationResult_Third Build_Tenth(string inputProjectFilePath, string outputProjectFilePath, Stream resourceLogStream, IProgressHandler handler, ICancellationTokenSource cancel);
    }
}
