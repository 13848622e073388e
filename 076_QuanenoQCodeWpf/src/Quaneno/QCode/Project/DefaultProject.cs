/*
 * Wraps one IProjectContent and forwards almost every member to it. Each member reads Content anew
 * on every call, so assigning a new content changes what all of them return at once. Only HashCode
 * and HasBuild are stored on the project itself, so they survive a content swap. FileName and
 * TouchKeyFile are the only members that write through to the content; the rest are read-only
 * views of it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Project
{
    /// <summary>
    /// The project of an open Q-Code file: what the parser found in it (the content, replaced on
    /// each parse) and whether and to what hash it was built.
    /// </summary>
    public class DefaultProject : IProject
    {
        /// <summary>
        /// Nothing checks content for null here. A null content is stored and fails only when a
        /// forwarding member dereferences it.
        /// </summary>
        public DefaultProject(IProjectContent content)
        {
            Content = content;
        }

        public IProjectContent Content { get; set; }

        /// <summary>
        /// Kept on the project rather than on the content, so it stays when Content is replaced;
        /// neither Clear nor Dispose resets it.
        /// </summary>
        public int HashCode { get; set; }

        public bool HasBuild { get; set; }

        /// <summary>
        /// Like every forwarding member below, this reads through whatever Content is current, not
        /// a snapshot taken at construction.
        /// </summary>
        public ChipBody CurrentChip => Content.CurrentChip;

        public string FileName
        {
            get => Content.FileName;
            set => Content.FileName = value;
        }

        public string Directory => Content.Directory;

        public ProjectOptions Options => Content.Options;

        public IoPinManager IoPinManager => Content.IoPinManager;

        public IOExpanderManage IoExpander => Content.IoExpander;

        public PathCollection Pathes => Content.Pathes;

        public PathCollection Background1s => Content.Background1s;

        public PathCollection Background2s => Content.Background2s;

        public PathCollection Background3s => Content.Background3s;

        public IrReceiveCollection IRReceives => Content.IRReceives;

        public DataSet Table => Content.Table;

        public IList<IState<string>> WaveMarks => Content.WaveMarks;

        public IList<IState<string>> MelodyMarks => Content.MelodyMarks;

        public IList<IState<string>> NoteOnMarks => Content.NoteOnMarks;

        public IList<IState<string>> ActionMarks => Content.ActionMarks;

        public IList<IState<string>> PWMMarks => Content.PWMMarks;

        public VoiceFileOption VoiceFiles => Content.VoiceFiles;

        public IList<IQCodeFile> MusicFiles => Content.MusicFiles;

        public IList<IQCodeFile> InstrumentFiles => Content.InstrumentFiles;

        public IList<IQCodeFile> EnvlopeFiles => Content.EnvlopeFiles;

        public string MelodyDatabase => Content.MelodyDatabase;

        public MemoryData Memory => Content.Memory;

        public IList<IQCodeFile> ActionFiles => Content.ActionFiles;

        public IList<IState<InputState>> InputStates => Content.InputStates;

        public IList<IState<OutputState>> OutputStates => Content.OutputStates;

        public string TouchKeyFile
        {
            get => Content.TouchKeyFile;
            set => Content.TouchKeyFile = value;
        }

        public TouchKey TouchKey => Content.TouchKey;

        public ActionOption Action => Content.Action;

        public PWMIO PWMIO => Content.PWMIO;

        public QIOData QIO => Content.QIO;

        public SerialControl SerialControl => Content.SerialControl;

        public QFIDDataSet QFID => Content.QFID;

        public RecordSection Record => Content.Record;

        public VROption VR => Content.VR;

        public LEDStripOption LEDStrip => Content.LEDStrip;

        public void Clear() => Content.Clear();

        /// <summary>
        /// Disposes only the current content; a content replaced earlier through the Content setter
        /// is not disposed by this class.
        /// </summary>
        public void Dispose() => Content.Dispose();
    }
}
