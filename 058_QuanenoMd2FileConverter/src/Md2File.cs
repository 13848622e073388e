/*
 * Loads an MD2 container from a stream. Each embedded MIDI entry becomes an Md2MidiFile carrying
 * its bytes, time base, flags and output channel, and the IDB bytes are written to a temporary
 * file whose path is kept in IdbFileName. Dispose deletes that temporary file if it still exists.
 * The parameterless constructor leaves the MIDI list empty and IdbFileName empty, so its Dispose
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Util;

namespace Quaneno.Md2FileConverter
{
    internal class Md2File : IDisposable
    {
        internal List<Core.Md2MidiFile> MidiFiles { get; set; }

        internal IdbFileV2Format IdbFile { get; set; }

        internal string IdbFileName = string.Empty;


        internal Md2File()
        {
            this.MidiFiles = new List<Core.Md2MidiFile>();
        }

        internal Md2File(Stream stream)
        {
            // The reader is disposed only if it implements IDisposable, and only after
            // Initialization returns.
            IMd2FileReader reader = Md2FileManager.Read(stream);
            this.Initialization(reader);
            (reader as IDisposable)?.Dispose();
        }

        private void Initialization(IMd2FileReader reader)
        {
            MidiFiles = new List<Core.Md2MidiFile>();
            foreach (var midiData in reader.MidiDatas)
            {
                // The same byte array backs both the MemoryStream and the Data property.
                MidiFiles.Add(new Core.Md2MidiFile(midiData.FileName, new MemoryStream(midiData.Datas))
                                             {
                                                 Data = midiData.Datas,
                                                 TimeBase = midiData.TimeBase,
                                                 EnableAdSmooth = midiData.AdSmooth,
                                                 EnableInstrumentMessage = midiData.InstrumentMessage,
                                                 EnableTempoMessage = midiData.TempoMessage,
                                                 OutputChannel = midiData.OutputChannel
                                             });
            }
            // If the IDB extension lookup returns null, the temporary path is requested with an
            // empty extension.
            IdbFileName = TempFileManager.RequestTempFilePath(FileType.IDB.GetFileTypeExtension() ?? "");
            using (BinaryWriter writer = new BinaryWriter(new FileStream(IdbFileName, FileMode.Create, FileAccess.Write)))
            {
                writer.Write(reader.IdbDatas.Datas);
            }
        }

        public void Dispose()
        {
            // The empty-name check skips instances that never wrote a temporary file.
            if (!string.IsNullOrEmpty(this.IdbFileName))
            {
                if (File.Exists(this.IdbFileName))
                {
                    File.Delete(this.IdbFileName);
                }
            }
        }
    }
}
