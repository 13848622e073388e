/*
 * Records, for each voice file of NaturalSpeech type, how many sync entries the file holds, by
 * reading it as a Telrevan audio source and storing that count as the file's QIO channel count.
 * Other voice types, and files missing on disk, are skipped.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Audio;
using System.IO;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B12_TelrevanChannelProcessor : IProcessor
    {
        public int ProgressWeight { get { return 5; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            IFindUserFileService find = provider.GetService<IFindUserFileService>();
            foreach (var kvp in prog.VoiceFiles)
            {

                if (kvp.Value.FileType != QCodeVoiceFileType.NaturalSpeech)
                {
                    continue;
                }
                // A NaturalSpeech entry is assumed to be a QCodeTelrevanFile; anything else would make
                // file null here.
                QCodeTelrevanFile file = kvp.Value as QCodeTelrevanFile;

                string path = find.FindUserFile(file.FileName.Text);
                if (!File.Exists(path))
                {
                    continue;
                }

                // The file is read with the Telrevan type forced and cast to TelrevanFile; a file
                // with 3 sync entries gets a QioChannelCount of 3.
                IAudioSource audio = AudioManager.Read(path, new AudioReadConfigure { FileType = FileType.TelrevanFile }).AudioSource;
                file.QioChannelCount = ((TelrevanFile)audio).Syncs.Count;
            }
        }
    }
}
