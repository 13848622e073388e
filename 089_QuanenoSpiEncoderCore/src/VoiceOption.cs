/*
 * Holds the voice config string and two NX1 encoding settings objects: a working copy and an undo
 * copy. Only the SubbandSilence and ADPCMSilence fields move between them. Redo copies the working
 * fields into the undo copy, Undo copies them back, and Verify is true when both fields match.
 */
using Quaneno.Core;
namespace Quaneno.SpiEncoder.Core
{
    public class VoiceOption:Quaneno.Undo.IUndoable
    {
        public BaseOption<string> VoiceConfig { get; } = new BaseOption<string>(string.Empty, false);
        public Quaneno.Audio.Encode.NX1GlobalVoiceEncodingConfigure NX1GlobalVoiceEncodingConfigure
        {
            get;
            private set;
        } = new Quaneno.Audio.Encode.NX1GlobalVoiceEncodingConfigure();
        public Quaneno.Audio.Encode.NX1GlobalVoiceEncodingConfigure UndoNX1GlobalVoiceEncodingConfigure
        {
            get;
            private set;
        } = new Quaneno.Audio.Encode.NX1GlobalVoiceEncodingConfigure();

        internal void Initialize()
        {
            VoiceConfig.Value = string.Empty;
            // A new working object is created, but the undo copy is kept, so Verify can report
            // false until Redo runs.
            NX1GlobalVoiceEncodingConfigure = new Quaneno.Audio.Encode.NX1GlobalVoiceEncodingConfigure();
        }

        public void Redo()
        {
            // Redo copies the working fields into the undo copy, so a later Undo returns to this
            // state.
            this.UndoNX1GlobalVoiceEncodingConfigure.SubbandSilence = this.NX1GlobalVoiceEncodingConfigure.SubbandSilence;
            this.UndoNX1GlobalVoiceEncodingConfigure.ADPCMSilence = this.NX1GlobalVoiceEncodingConfigure.ADPCMSilence;
        }

        public void Undo()
        {
            this.NX1GlobalVoiceEncodingConfigure.SubbandSilence = this.UndoNX1GlobalVoiceEncodingConfigure.SubbandSilence;
            this.NX1GlobalVoiceEncodingConfigure.ADPCMSilence = this.UndoNX1GlobalVoiceEncodingConfigure.ADPCMSilence;
        }

        internal bool Verify
        {
            // Fields other than the two silence fields are never compared, so changes to them do
            // not affect Verify.
            get=>this.UndoNX1GlobalVoiceEncodingConfigure.SubbandSilence == this.NX1GlobalVoiceEncodingConfigure.SubbandSilence &&
                this.UndoNX1GlobalVoiceEncodingConfigure.ADPCMSilence == this.NX1GlobalVoiceEncodingConfigure.ADPCMSilence;
        }
    }
}
