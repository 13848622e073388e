/*
 * Two unrelated types: ResampleInfo holds the new rate, length and loop bounds that
 * SoundProcess.ChangeLoopMultiple fills in, and ConvertTextWriter writes text through a
 * StreamWriter it owns and disposes. The writer's output is lines of the form "DW 0x" plus hex
 * digits, ";" comments and a dashed separator. Each print writes CRLF before its text, not after,
 * so the output starts with a line break and has none at the end.
 */
using System;
using System.IO;

namespace Quaneno.Audio.Idb2
{
    public class ResampleInfo
    {
        public bool IsResample { get; set; }

        public int NewSampleRate { get; set; }

        public long NewSampleCount { get; set; }

        public int NewLoopStart { get; set; }

        public int NewLoopEnd { get; set; }
    }

    public class ConvertTextWriter : IPrintData, IDisposable
    {
        readonly StreamWriter _writer;

        public ConvertTextWriter(StreamWriter writer)
        {
            _writer = writer;
        }

        public void Dispose()
        {
            if (_writer != null)
            {
                _writer.Dispose();
            }
        }

        public void PrintCode(params ushort[] codes)
        {
            foreach (var code in codes)
            {
                _writer.Write("\r\n");
                _writer.Write("DW 0x");
                // X4 gives four uppercase hex digits with leading zeros, so code 171 prints as DW
                // 0x00AB; a ushort never needs more than four.
                _writer.Write(code.ToString("X4"));
            }
        }

        public void PrintComment(string comment, bool newLine = true)
        {
            if (newLine) _writer.Write("\r\n");
            
            _writer.Write(";");
            _writer.Write(comment);
        }

        public void PrintSeparator()
        {
            _writer.Write("\r\n");
            _writer.Write(";---------------------------------------");
        } 
    }
}
