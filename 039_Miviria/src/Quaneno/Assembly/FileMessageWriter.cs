/*
 * Writes each message line to the named file through a StreamWriter that overwrites any existing
 * file; Dispose must be called to flush and close it.
 */
using System;
using System.IO;
using Quaneno.Core.Getopt;

namespace Quaneno.Assembly
{
    public class FileMessageWriter:IMessageWriter, IDisposable
    {
        StreamWriter writer;

        public FileMessageWriter(string filename)
        {
            writer = new StreamWriter(filename);
        }

        public void Dispose()
        {
            writer.Dispose();
        }

        public void WriteLine(string text)
        {
            writer.WriteLine(text);
        }
    }
}
