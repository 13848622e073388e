/*
 * A WAV source for patches. ReadAudioFile fills sample rate, length in frames, loop points and
 * base pitch from an IdbWaveFileReader, and turns any failure into a FileLoadException. Accept is
 * redeclared with new, and because the class lists IIdbElement again, calls through that interface
 * reach this version.
 */
using System;
using Quaneno.Audio.Idb2.IdbVisitor;
using Quaneno.Audio.Idb2.Wave;
using NAudio.Wave;

namespace Quaneno.Audio.Idb2.MetaData
{
    [Serializable]
    public class WavSourceFile : SourceFile, IIdbElement
    {
        public bool HasLoop { get; set; }
        public int LoopStartingPoint { get; set; }
        public int LoopEndingPoint { get; set; }
        public int BasePitch { get; set; }
        public new void Accept(IIdbVisitor visitor)
        {
            visitor.Visit(this);
        }



        public static WavSourceFile ReadAudioFile(string audioFilePath)
        {
            try
            {
                WavSourceFile wavSourceFile = new WavSourceFile();
                using (IdbWaveFileReader reader = new IdbWaveFileReader(audioFilePath))
                {
                    if (reader.CanRead)
                    {
                        wavSourceFile.SampleRate = reader.WaveFormat.SampleRate;
                        wavSourceFile.FileName = audioFilePath;
                        // Bytes divided by BlockAlign give frames; for example, 88200 bytes of
                        // 16-bit stereo with BlockAlign 4 give 22050.
                        wavSourceFile.Length = (int)(reader.Length / reader.BlockAlign);

                        if (reader.HasLoopSection)
                        {
                            wavSourceFile.HasLoop = true;
                            wavSourceFile.BasePitch = reader.MidiUnityNote;
                            wavSourceFile.LoopStartingPoint = reader.LoopStart;
                            // A loop end at or past the data end is clamped to the last frame.
                            if (reader.LoopEnd >= wavSourceFile.Length)
                            {
                                wavSourceFile.LoopEndingPoint = wavSourceFile.Length - 1;
                            }
                            else
                            {
                                wavSourceFile.LoopEndingPoint = reader.LoopEnd;
                            }
                        }
                        else
                        {
                            // Without a loop the base pitch is NY7MinPitch, and the loop fields
                            // keep their defaults.
                            wavSourceFile.BasePitch = Constants.NY7MinPitch;
                        }
                    }
                    // This runs even when CanRead is false, leaving only the file name without its
                    // directory.
                    wavSourceFile.FileName = System.IO.Path.GetFileName(audioFilePath);
                }

                return wavSourceFile;
            }
            catch (Exception ex)
            {
                // The original exception's ToString text becomes the message.
                throw new System.IO.FileLoadException(ex.ToString());
            }
        }
    }
}
