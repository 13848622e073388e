/*
 * A percussion patch, built from a WAV source with CreateFromWavSourceFile or copied field by
 * field with Clone, and visited as a leaf by an IIdbVisitor.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Idb2.IdbVisitor;
using Quaneno.Core;
using System.Xml.Serialization;

namespace Quaneno.Audio.Idb2.MetaData
{
    public class Percussion : PatchBase, IIdbElement
    {
        public string Name { get; set; }
        public int Number { get; set; }

        #region Methods

        public static Percussion CreateFromWavSourceFile(WavSourceFile wavSourceFile, int percussionNumber)
        {
            Percussion perc = new Percussion()
            {
                Name = wavSourceFile.FileName,
                Number = percussionNumber,
                WaveSourceFileName = wavSourceFile.FileName,
                HeadAudioSourceEncodeMode = VoiceEncodingFactor.Factor14,
                TailAudioSourceEncodeMode = VoiceEncodingFactor.Factor14,
                HasLoop = wavSourceFile.HasLoop
            };
            // A looping source plays head and tail, otherwise head only; both parts use Factor14.
            perc.UsedWaveMode = wavSourceFile.HasLoop ? SourceWaveMode.HeadTail : SourceWaveMode.HeadOnly;
            perc.LoopStart = wavSourceFile.LoopStartingPoint;
            perc.LoopEnd = wavSourceFile.LoopEndingPoint;

            // SourceFile is bound before InitialLoopStartAndEnd because that method reads
            // SourceFile.Length when neither loop point is positive.
            perc.SourceFile = wavSourceFile;
            perc.InitialLoopStartAndEnd();

            return perc;
        }

        public void Clone(Percussion percussion)
        {

            // Only name, number, file name, encode modes, wave mode and loop fields are copied;
            // envelopes, sections, vibrato and SourceFile keep this instance's values.
            Name = percussion.Name;
            Number = percussion.Number;
            WaveSourceFileName = percussion.WaveSourceFileName;
            HeadAudioSourceEncodeMode = percussion.HeadAudioSourceEncodeMode;
            TailAudioSourceEncodeMode = percussion.TailAudioSourceEncodeMode;
            UsedWaveMode = percussion.UsedWaveMode;
            HasLoop = percussion.HasLoop;
            LoopStart = percussion.LoopStart;
            LoopEnd = percussion.LoopEnd;
        }

        #endregion

        #region IIdbElement member
        public void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }
}
