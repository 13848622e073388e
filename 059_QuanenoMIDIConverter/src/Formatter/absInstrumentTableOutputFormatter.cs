/*
 * Owns a StreamWriter over the given stream for the NY6 and NY7 table formatters. It turns data
 * words, labels, include lines and orgalign directives into text lines, with "; " comments built
 * by Comment. The name helpers make the zero-padded labels that address expressions refer to, so
 * definitions and references agree. Dispose flushes and closes the writer, and Print calls after
 * it meet a null writer.
 */
using System;
using System.IO;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Formatter
{
    internal class absInstrumentTableOutputFormatter : IDisposable
    {
        protected StreamWriter StreamWriter;

        public absInstrumentTableOutputFormatter(Stream outStream)
        {
            StreamWriter = new StreamWriter(outStream);
        }

        public void PrintNewLine()
        {
            StreamWriter.WriteLine();
        }

        public void PrintSeparator(params string[] texts)
        {
            // Builds sixty '=' followed directly by the texts joined with ", ", then writes it as
            // a comment. PrintSeparator("A", "B") writes "; ", sixty '=', then "A, B".
            string line = string.Empty;
            string separator = "=";
            for (int i = 0; i < 60; i++)
            {
                line += separator;
            }
            for (int i = 0; i < texts.Length; i++)
            {
                if (i > 0)
                {
                    line += ", ";
                }
                line += texts[i];
            }

            PrintLineCommment(line);
        }

        public void PrintOrgalign(int address)
        {
            // The hex has no padding, so 256 writes "orgalign $, 0x100".
            string orgalign = string.Format("orgalign $, 0x{0:X}", address);
            StreamWriter.WriteLine(orgalign);
        }

        public void PrintOrgalign(string address)
        {
            string orgalign = "orgalign $, " + address;
            StreamWriter.WriteLine(orgalign);
        }

        public void PrintLineCommment(params string[] comments)
        {
            StreamWriter.WriteLine(Comment(comments));
        }

        /// <summary>
        /// Indents the text by offset spaces after the "; " marker; zero or negative offsets add
        /// none.
        /// </summary>
        public void PrintLineCommment(int offset, string comment)
        {
            string offsetText = string.Empty;
            for (int i = 0; i < offset; i++)
            {
                offsetText += " ";
            }
            offsetText += comment;
            StreamWriter.WriteLine(Comment(offsetText));
        }

        public void PrintLabel(string labelName)
        {
            StreamWriter.WriteLine(labelName + ":");
        }

        /// <summary>
        /// X3 pads to at least three hex digits (5 gives "dw 0x005"), and larger values print more
        /// digits. Two tabs separate the word from its comment only when a comment is given.
        /// </summary>
        protected void PrintDwData(int data, params string[] comments)
        {
            string dw = string.Format("dw 0x{0:X3}", data);

            if (comments.Length > 0)
            {
                dw += "\t\t";
            }

            dw += Comment(comments);

            StreamWriter.WriteLine(dw);
        }

        protected void PrintDwData(string address, params string[] comments)
        {
            string dw = string.Format("dw {0}", address);

            if (comments.Length > 0)
            {
                dw += "\t\t";
            }

            dw += Comment(comments);

            StreamWriter.WriteLine(dw);
        }

        public void PrintIncludeFile(string fileName, string subPatchWaveName)
        {
            // This Write overload uses its first argument as a format string, so fileName lands
            // inside the quotes and the sub-patch name follows as a comment.
            StreamWriter.Write("#include \"{0}\"", fileName);
            StreamWriter.Write("  ;" + subPatchWaveName);
            StreamWriter.WriteLine("");
        }

        public void PrintIncludeDataFile(string fileName, VoiceEncodingFactor encodeMode, PatchBase.SourceWaveMode envelopeMode)
        {
            StreamWriter.Write("#includata \"{0}\"", fileName);
            StreamWriter.Write("  ;" + encodeMode + " EnvelopeMode :" + envelopeMode);
            StreamWriter.WriteLine("");
        }

        /// <summary>
        /// The first text gets the "; " prefix and later ones are joined with ", ". No texts yield
        /// an empty string, leaving a bare line.
        /// </summary>
        private string Comment(params string[] texts)
        {
            string comments = string.Empty;
            for (int i = 0; i < texts.Length; i++)
            {
                if (i == 0)
                {
                    comments += "; ";
                }

                if (i > 0)
                {
                    comments += ", ";
                }
                comments += texts[i];
            }
            return comments;
        }

        /// <summary>
        /// Callers keep only four bits of this mapping, via &lt;&lt; 4 &amp; 0xF0.
        /// </summary>
        protected int Pitch(int pitch)
        {
            var mapping = PitchConvertTable.GetMappingPitch(pitch);
            return mapping;
        }

        /// <summary>
        /// Returns the integer octave minus one for positive octaves, so pitches 0–23 give 0 and 24
        /// gives 1.
        /// </summary>
        private int Octave(int pitch)
        {
            int octave = pitch / 12;

            if (octave > 0)
            {
                octave = octave - 1;
            }

            return octave;
        }

        /// <summary>
        /// D3 pads to three digits, so index 5 gives L_Inst005 or L_Drum005; indexes over 999 print
        /// in full.
        /// </summary>
        public string InstrumentName(int index, bool isPercussion)
        {
            string name;
            if (isPercussion == false)
                name = string.Format("L_Inst{0:D3}", index);
            else
                name = string.Format("L_Drum{0:D3}", index);

            return name;
        }

        public string PatchTableName(int instrumentIndex, int index, bool isPercussion)
        {
            return string.Format(isPercussion ? "L_Drum{0:D3}_{1:D2}" : "L_Inst{0:D3}_{1:D2}", instrumentIndex, index);
        }

        public string FreqTableName(int index)
        {
            return string.Format("L_ph_table{0:D2}", index);
        }

        public string PercussionFreqTableName()
        {
            return string.Format("L_ph_table_Drum");
        }

        public string PercussionFreqTableNameWithIndex(int index)
        {
            return string.Format("L_ph_table_Drum{0:D2}", index);
        }

        public string EnvTqableName(int index)
        {
            return string.Format("L_env_table{0:D2}", index);
        }

        public string TailTableName(int index)
        {
            return string.Format("L_tail_table{0:D2}", index);
        }

        public string HeadTableName(int index)
        {
            return string.Format("L_head_table{0:D2}", index);
        }

        /// <summary>
        /// Closing the StreamWriter also closes the stream given to the constructor. Nulling the
        /// field makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (StreamWriter != null)
            {
                StreamWriter.Flush();
                StreamWriter.Close();
                StreamWriter = null;
            }
        }
    }
}
