/*
 * Plays the audio file of the selected voice section. The parameter is an array of the section
 * option, the selected cells and the player. The file is read through the audio library and
 * written out as a temporary WAV file. The player is stopped and the WAV file queued and played.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.Util;

namespace Quaneno.QSpeech.Command
{
    internal class PlayCommand : ICommands
    {
        public override void Execute(object parameter)
        {
            try
            {
                var pre = (object[]) parameter;
                var player = (MediaPlayer) pre[2];
                var section = (Option_Section) pre[0];
                var cellInfo = ((IList<DataGridCellInfo>) pre[1])[0];
                var item = (NY3Section) cellInfo.Item;
                var waveFilePath = section.Items[item.Index].Path.Value;
                // A missing path, a missing file or a null player ends silently. So do a non-raw
                // audio source and any exception, which the catch below swallows.
                if (string.IsNullOrEmpty(waveFilePath) || !File.Exists(waveFilePath) || player == null)
                {
                    return;
                }

                var read = AudioManager.Read(waveFilePath, new AudioReadConfigure(null, CancellationToken.None));
                var waveFile = read.AudioSource as AbstractRawAudioSource;
                if (waveFile == null)
                {
                    return;
                }

                var playFile = TempFileManager.RequestTempFilePath(FileType.Wav.GetFileTypeExtension());
                // Playback starts only when the WAV conversion reports success.
                if (waveFile.ToWaveFile(playFile))
                {
                    player.Stop();
                    player.AddPlayFilePath(playFile, true);
                    player.Play();
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
