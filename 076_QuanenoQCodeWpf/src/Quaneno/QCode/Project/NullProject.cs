/*
 * Implements IProjectContent with no content at all, for use where a project object is required
 * but none is loaded. Every getter-only property is never assigned, so each returns the default of
 * its type, which is null for reference types such as the collections and DataSet. Clear and
 * Dispose do nothing. FileName and TouchKeyFile are the only members with setters, and they simply
 * keep and return what was set.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using System.Data;

namespace Quaneno.QCode.Project
{
    /// <summary>
    /// Most members are explicit interface implementations, so code holding a NullProject reference
    /// must cast to IProjectContent to reach them.
    /// </summary>
    internal class NullProject : IProjectContent
    {
        void IProjectContent.Clear()
        {
        }

        ChipBody IProjectContent.CurrentChip { get; }

        /// <summary>
        /// A value assigned here is kept and read back, unlike the getter-only members, which
        /// always stay at their default.
        /// </summary>
        string IProjectContent.FileName { get; set; }

        string IProjectContent.Directory { get; }

        ProjectOptions IProjectContent.Options { get; }

        IoPinManager IProjectContent.IoPinManager { get; }

        PathCollection IProjectContent.Pathes { get; } 

        PathCollection IProjectContent.Background1s { get; }

        PathCollection IProjectContent.Background2s { get; }

        PathCollection IProjectContent.Background3s { get; }

        IrReceiveCollection IProjectContent.IRReceives { get; }

        DataSet IProjectContent.Table { get; } 

        System.Collections.Generic.IList<IState<string>> IProjectContent.WaveMarks { get; }
        System.Collections.Generic.IList<IState<string>> IProjectContent.MelodyMarks { get; }
        System.Collections.Generic.IList<IState<string>> IProjectContent.NoteOnMarks { get; }
        System.Collections.Generic.IList<IState<string>> IProjectContent.ActionMarks { get; }
        System.Collections.Generic.IList<IState<string>> IProjectContent.PWMMarks { get; }

        VoiceFileOption IProjectContent.VoiceFiles { get; }

        System.Collections.Generic.IList<IQCodeFile> IProjectContent.MusicFiles { get; }

        System.Collections.Generic.IList<IQCodeFile> IProjectContent.InstrumentFiles { get; }

        System.Collections.Generic.IList<IQCodeFile> IProjectContent.EnvlopeFiles { get; }

        string IProjectContent.MelodyDatabase { get; }

        MemoryData IProjectContent.Memory { get; }

        System.Collections.Generic.IList<IQCodeFile> IProjectContent.ActionFiles { get; }

        System.Collections.Generic.IList<IState<InputState>> IProjectContent.InputStates { get; }

        System.Collections.Generic.IList<IState<OutputState>> IProjectContent.OutputStates { get; }

        TouchKey IProjectContent.TouchKey { get; }

        ActionOption IProjectContent.Action { get; }

        PWMIO IProjectContent.PWMIO { get; }

        QIOData IProjectContent.QIO { get; }

        SerialControl IProjectContent.SerialControl { get; }

        string IProjectContent.TouchKeyFile { get; set; }

        QFIDDataSet IProjectContent.QFID { get; }

        VROption IProjectContent.VR { get; }

        RecordSection IProjectContent.Record { get; }

        LEDStripOption IProjectContent.LEDStrip { get; }

        /// <summary>
        /// IoExpander and Dispose are declared public rather than explicit, so they are reachable
        /// on a NullProject reference without a cast; IoExpander is never assigned and stays null.
        /// </summary>
        public IOExpanderManage IoExpander { get; }

        /// <summary>
        /// There is nothing held to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
