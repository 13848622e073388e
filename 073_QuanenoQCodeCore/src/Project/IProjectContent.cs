/*
 * Declares what a loaded project exposes: the chip, its file location, options, pin and expander
 * managers, path and mark collections, sound and action files, table data, and the option blocks
 * for each peripheral.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the IProjectContent interface.
	/// </summary>
    public interface IProjectContent : IDisposable {
        /// <summary>
        /// Nearly every member is a getter only. Callers can change a returned collection's
        /// contents through this interface but cannot replace the collection itself. FileName and
        /// TouchKeyFile are the only settable members.
        /// </summary>
        ChipBody CurrentChip { get; }
        string FileName { get; set; }
        string Directory { get; }
        ProjectOptions Options { get; }
        IoPinManager IoPinManager { get; }
        IOExpanderManage IoExpander { get; }
        PathCollection Pathes { get; }
        PathCollection Background1s { get; }
        PathCollection Background2s { get; }
        PathCollection Background3s { get; }
        IrReceiveCollection IRReceives { get; }
        DataSet Table { get; }
        /// <summary>
        /// The five mark lists share the type IList&lt;IState&lt;string&gt;&gt;, so a single
        /// routine can handle any of them.
        /// </summary>
        IList<IState<string>> WaveMarks { get; }
        IList<IState<string>> MelodyMarks { get; }
        IList<IState<string>> NoteOnMarks { get; }
        IList<IState<string>> ActionMarks { get; }
        IList<IState<string>> PWMMarks { get; }
        VoiceFileOption VoiceFiles { get; }
        IList<IQCodeFile> MusicFiles { get; }
        IList<IQCodeFile> InstrumentFiles { get; }
        IList<IQCodeFile> EnvlopeFiles { get; }
        string MelodyDatabase { get; }
        MemoryData Memory { get; }
        IList<IQCodeFile> ActionFiles { get; }
        /// <summary>
        /// The input and output state lists carry their own state types rather than strings.
        /// </summary>
        IList<IState<InputState>> InputStates { get; }
        IList<IState<OutputState>> OutputStates { get; }
        string TouchKeyFile { get; set; }
        TouchKey TouchKey { get; }
        ActionOption Action { get; }
        PWMIO PWMIO { get; }
        QIOData QIO { get; }
        SerialControl SerialControl { get; }
        QFIDDataSet QFID { get; }
        RecordSection Record { get; }
        VROption VR { get; }
        LEDStripOption LEDStrip { get; }
        /// <summary>
        /// Both IDisposable and Clear are required, so an implementer must support being emptied
        /// and being disposed as two separate operations.
        /// </summary>
        void Clear();
    }
}
