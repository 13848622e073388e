/*
 * Keeps the one sound file being edited in a static list and index, and loads it by reading the
 * file once and passing the detected file type to a per-format loader. If that read fails, a
 * ".wsk" extension is the only fallback. Each loader builds a QSoundFile from a format, cue points
 * and 16-bit samples, then calls SplitFactory.Split to create sections, either always or only when
 * the loaded sections and segments don't line up. Open and Close first close every open
 * SettingDialog and then replace or empty the list. CurrentItem is null until an Open succeeds,
 * and the save and reload methods need it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Gui;
using Quaneno.QSound.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Util;
using Quaneno.QSound.WSK;
using Quaneno.Util;

namespace Quaneno.QSound.Service
{
    class ProjectService
    {
        /// <summary>
        /// Open clears this list before adding, and Close empties it, so the shown code keeps it at
        /// zero or one item.
        /// </summary>
        private static readonly List<QSoundFile> collection = new List<QSoundFile>();
        /// <summary>
        /// -1 means no file is open; Open sets it to 0 and Close resets it to -1.
        /// </summary>
        private static int currentIndex = -1;

        public enum QuanenoWaveMessageTypes
        {
            /// <summary>
            /// WaveFormat ことなる
            /// </summary>
            NotPcmFormat = 0,
            /// <summary>
            /// Wave形式なし
            /// </summary>
            NotWaveFile = 1,
            /// <summary>
            /// bit数がことなる
            /// </summary>
            NotSupportedBitPerSample = 2,
            /// <summary>
            /// チャンネル数がことなる
            /// </summary>
            NotSupportedChannel = 3,
            /// <summary>
            /// サンプリング数がことなる
            /// </summary>
            NotSupportedSamples = 4,
            /// <summary>
            /// サンプリング数がことなる
            /// </summary>
            NotSupportedSampleRate = 5,
            /// <summary>
            /// 正常とみなされている
            /// </summary>
            IsSupportedWave = 6,
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="path"></param>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        public static QSoundFile Open(String path)
        {
            // Any failure is rethrown as a plain Exception with the same message, and the original
            // is kept as InnerException.
            try
            {
                // ToArray takes a snapshot first, because closing a form changes
                // Application.OpenForms while it would be enumerated. Invoke runs Close on the
                // form's own UI thread and waits for it to finish.
                SettingDialog[] openSettingForms = Application.OpenForms.OfType<SettingDialog>().ToArray();
                foreach (SettingDialog form in openSettingForms)
                {
                    form.Invoke(new System.Action(() => form.Close()));
                }

                QSoundFile soundData = null;

                // A default AudioReadConfigure lets the reader detect the type. If IsReadOk is
                // false, the else branch below tries the extension instead.
                AudioSourceResult audioSource = AudioManager.Read(path, new AudioReadConfigure());

                if (audioSource.IsReadOk)
                {
                    switch (audioSource.AudioSource.FileType)
                    {
                        case Quaneno.Core.FileType.Wav:
                            soundData = openWAV(audioSource);
                            break;
                        case Quaneno.Core.FileType.Nyw:
                            // Nyw is loaded from the path, and openNYW reads the file again with
                            // the type forced to Nyw.
                            soundData = openNYW(path);
                            break;
                        case Quaneno.Core.FileType.Telrevan:
                            soundData = openTELREVAN(audioSource);
                            break;
                        case Quaneno.Core.FileType.Mp3:
                            soundData = openMP3(audioSource);
                            break;
                        default:
                            // A type that was read but is not handled fails with message M0009 for
                            // this path.
                            throw new Exception(MessageService.GetMessage("M0009", path));
                    }
                }
                else
                {
                    // The null-conditional guards against a null extension, and ToLower makes
                    // ".WSK" match. Any other extension leaves soundData null.
                    string extension = Path.GetExtension(path)?.ToLower();
                    switch (extension)
                    {
                        case ".wsk":
                            soundData = openWSK(path);
                            break;
                    }
                }

                // soundData is null only when the read failed and the file was not a .wsk, so the
                // reader's own message becomes the error text.
                if (soundData == null)
                {
                    throw new Exception(audioSource.Message);
                }


                // The list is cleared only after the new file has loaded. If a load throws, the
                // previously open file stays current.
                collection.Clear();
                collection.Add(soundData);
                currentIndex = collection.Count - 1;

                return soundData;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 現在のファイルを再度開く
        /// </summary>
        /// <returns></returns>
        public static bool ReloadCurrentFile()
        {
            try
            {
                // This reads the file again from its saved path, so in-memory edits are replaced.
                // With no open file, CurrentItem is null and the exception is rethrown wrapped.
                // The method returns true or throws.
                Open(CurrentItem.FilePath);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// ファイルを保存する
        /// </summary>
        /// <param name="path">保存するディレクトリ</param>
        public static void Save1(string path)
        {
            // Each short sample is written as the 2 bytes BitConverter gives for it, whatever the
            // cue points or format passed to the writer.
            using (var writer = new Audio.Wave.WaveFileWriter(path, CurrentItem.Format, CurrentItem.CuePoints.ToArray()))
            {
                foreach (short data in CurrentItem.Samples)
                {
                    writer.WriteData(BitConverter.GetBytes(data), 0, 2);
                }
            }

            // After writing, the change flag is cleared and the file's new timestamp on disk is
            // stored.
            CurrentItem.IsFileChange = false;
            CurrentItem.LastWriteTime = File.GetLastWriteTime(path);
        }

        /// <summary>
        /// ファイルを保存する
        /// </summary>
        /// <param name="path"></param>
        public static void Save(string path)
        {
            // QSoundFile.Save does the writing; the same change-flag and timestamp bookkeeping as
            // Save1 follows.
            CurrentItem.Save(path);

            CurrentItem.IsFileChange = false;
            CurrentItem.LastWriteTime = File.GetLastWriteTime(path);
        }

        /// <summary>
        /// 指定時のインデックスが存在するか
        /// </summary>
        /// <param name="Index">index</param>
        /// <returns></returns>
        private static bool ContainsIndex(int Index)
        {
            // Valid indices are 0 to Count-1, so -1 or an empty list gives false.
            return Index > -1 && Index < collection.Count;
        }

        #region Private method

        /// <summary>
        /// mp3を開く、CueとSegmentがなければ作成する
        /// </summary>
        /// <param name="result">対象ファイルの読込結果</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        private static QSoundFile openMP3(AudioSourceResult result)
        {
            // The checks run in this order: read result, type (M0022), at least 128 samples
            // (M0021), then sample rate within the UI range (M0020).
            if (!result.IsReadOk)
            {
                throw new Exception(result.Message);
            }

            if (!(result.AudioSource is Mp3File mp3))
            {
                throw new Exception(MessageService.GetMessage("M0022", result.AudioSource.FilePath));
            }

            if (mp3.Format.SampleCount < 128)
            {
                throw new Exception(MessageService.GetMessage("M0021", result.AudioSource.FilePath));
            }


            if (!IsSupportedSampleRateForUI(mp3.Format.SamplesPerSecond))
            {
                throw new Exception(MessageService.GetMessage("M0020", result.AudioSource.FilePath));
            }

            // The MP3 is decoded into this temp WAV and read back as Wav. The QSoundFile takes its
            // FileType and Format from that WAV, but its cue points and samples from the MP3
            // object. The finally block deletes the temp file on success and on failure.
            string worktmpFile = TempFileManager.RequestTempFilePath("tmp");

            try
            {
                mp3.ToWaveFile(worktmpFile);

                AudioSourceResult tmpResult = AudioManager.Read(worktmpFile,new AudioReadConfigure {FileType = Quaneno.Core.FileType.Wav} );
                WavFile tmp = tmpResult.AudioSource as WavFile;


                QSoundFile file =
                    new QSoundFile(
                        result.AudioSource.FilePath,
                        tmp.FileType, 
                        tmp.Format,
                        mp3.CuePoints,
                        mp3.SampleDatas);

                // The split always runs here, using the trim settings of
                // ImproveSoundService.CurrentItem. openNYW and openWSK split only when sections
                // and segments are missing or mismatched.
                SplitFactory.Split(file, ImproveSoundService.CurrentItem.Trim);

                return file;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                FileUtil.Delete(worktmpFile);
            }
        }

        /// <summary>
        /// Wskを開く
        /// </summary>
        /// <param name="path">対象ファイルのパス</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        private static QSoundFile openWSK(String path)
        {
            // Cues, segments and raw data are all read before Close. Sections, BlockAlign and the
            // mute setting are still used afterwards.
            WSKFile nmwFile = new WSKFile(path);

            var cues = nmwFile.ReadCue();
            var segments = nmwFile.ReadSegment();
            var datas = nmwFile.ReadData();
            nmwFile.Close();

            var samples = new List<short>();
            // The loop steps by BlockAlign and keeps the first 16 bits of each block. For example,
            // 8 data bytes with BlockAlign 4 read offsets 0 and 4, giving 2 samples.
            for (int i = 0; i < datas.Length; i += nmwFile.BlockAlign)
            {
                samples.Add(BitConverter.ToInt16(datas, i));
            }

            // Each cue's dictionary key becomes its cue id. The format is built from the header's
            // sample rate, bit depth and channel count.
            QSoundFile file = new QSoundFile(path, Quaneno.Core.FileType.NyWave, new NAudio.Wave.WaveFormat(nmwFile.SampleRate, nmwFile.BitPerSample, nmwFile.Channel), cues.Select(kvp => new Audio.Wave.WaveCue.WaveCuePoint(kvp.Key, kvp.Value.Position, kvp.Value.SampleOffset)).ToArray(), samples.ToArray());

            foreach (WSK.Core.Section section in nmwFile.Sections)
            {
                // Voice sections keep their FileName as the section name. Every other type becomes
                // a Mute section with an empty name.
                file.Sections.Add(section.Type == Audio.Nyw.SectionType.Voice ? new Section(section.Offset, section.Length) { SectionType = Audio.Nyw.SectionType.Voice, SectionName = section.FileName } : new Section(section.Offset, section.Length) { SectionType = Audio.Nyw.SectionType.Mute, SectionName = "" });
            }

            foreach (WSK.Core.Segment segment in segments)
            {
                // Each segment is stored as the position of its first data section in
                // nmwFile.Sections; IndexOf gives -1 when that section is absent.
                file.Segment.Add(nmwFile.Sections.IndexOf(segment.Data[0]));
            }


            // With no sections, no segments, or unequal counts, the file is split again using its
            // own mute setting: Time becomes MiniLength and DB becomes Volume.
            if (file.Sections.Count < 1 || file.Segment.Count < 1 || file.Sections.Count != file.Segment.Count)
            {
                TrimConfigure conf = new TrimConfigure()
                {
                    MiniLength = nmwFile.MuteSetting.Time,
                    Volume = nmwFile.MuteSetting.DB
                };

                SplitFactory.Split(file, conf);
            }
            return file;
        }

        /// <summary>
        /// Wavを開く、CueとSegmentがなければ作成する
        /// </summary>
        /// <param name="result">対象ファイルのパス</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        private static QSoundFile openWAV(AudioSourceResult result)
        {
            if (!result.IsReadOk)
            {
                throw new Exception(result.Message);
            }

            // The checks are the same as openMP3, except that a wrong type reports M0009. The
            // QSoundFile here takes FileType and Format straight from the WAV, with no re-read.
            if (!(result.AudioSource is WavFile wav))
            {
                throw new Exception(MessageService.GetMessage("M0009", result.AudioSource.FilePath));
            }

            if (wav.Format.SampleCount < 128)
            {
                throw new Exception(MessageService.GetMessage("M0021", result.AudioSource.FilePath));
            }

            if (!IsSupportedSampleRateForUI(wav.Format.SamplesPerSecond))
            {
                throw new Exception(MessageService.GetMessage("M0020", result.AudioSource.FilePath));
            }

            // The WAV is written out to a temp path, and the finally block removes it whether or
            // not loading succeeds.
            string worktmpFile = TempFileManager.RequestTempFilePath("tmp");

            try
            {
                wav.ToWaveFile(worktmpFile);

                QSoundFile file =
                    new QSoundFile(
                        result.AudioSource.FilePath,
                        wav.FileType,
                        wav.Format,
                        wav.CuePoints,
                        wav.SampleDatas);

                SplitFactory.Split(file, ImproveSoundService.CurrentItem.Trim);

                return file;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                FileUtil.Delete(worktmpFile);
            }
        }

        /// <summary>
        /// Nyqを開く、CueとSegmentがなければ作成する
        /// </summary>
        /// <param name="result">対象ファイルの読込結果</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        private static QSoundFile openTELREVAN(AudioSourceResult result)
        {
            if (!result.IsReadOk)
            {
                throw new Exception(result.Message);
            }

            // Same sequence as openMP3: validate, decode to a temp WAV to get its format, keep the
            // source's cue points and samples, always split, then delete the temp file.
            if (!(result.AudioSource is TelrevanFile telrevan))
            {
                throw new Exception(MessageService.GetMessage("M0023", result.AudioSource.FilePath));
            }

            if (telrevan.Format.SampleCount < 128)
            {
                throw new Exception(MessageService.GetMessage("M0021", result.AudioSource.FilePath));
            }

            if (!IsSupportedSampleRateForUI(telrevan.Format.SamplesPerSecond))
            {
                throw new Exception(MessageService.GetMessage("M0020", result.AudioSource.FilePath));
            }

            string worktmpFile = TempFileManager.RequestTempFilePath("tmp");

            try
            {
                telrevan.ToWaveFile(worktmpFile);

                AudioSourceResult tmpResult = AudioManager.Read(worktmpFile,new AudioReadConfigure {FileType = Quaneno.Core.FileType.Wav} );
                WavFile tmp = tmpResult.AudioSource as WavFile;


                QSoundFile file =
                    new QSoundFile(
                        result.AudioSource.FilePath,
                        tmp.FileType,
                        tmp.Format,
                        telrevan.CuePoints,
                        telrevan.SampleDatas);

                SplitFactory.Split(file, ImproveSoundService.CurrentItem.Trim);

                return file;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                FileUtil.Delete(worktmpFile);
            }
        }


        /// <summary>
        /// NyWを開く、CueとSegmentがなければ作成する
        /// </summary>
        /// <param name="path">対象ファイルのパス</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">対象のファイル形式がサポート外場合エラーがスローされます</exception>
        private static QSoundFile openNYW(string path)
        {
            // The file is read again with the type forced to Nyw, and the result is cast with
            // "as".
            AudioSourceResult result = AudioManager.Read(path,new AudioReadConfigure {FileType = Quaneno.Core.FileType.Nyw} );
            NywFile wav = result.AudioSource as NywFile;

            // This constructor also receives FileInfo, which is why sections and segments are
            // checked below before splitting.
            QSoundFile file = new QSoundFile(path, wav.FileType, new NAudio.Wave.WaveFormat(wav.Format.SamplesPerSecond, wav.Format.BitsPerSample, wav.Format.ChannelCount), wav.CuePoints, wav.FileInfo, wav.SampleDatas);

            // A split with the ImproveSoundService trim settings runs only when sections or
            // segments are missing or their counts differ.
            if (file.Sections.Count < 1 || file.Segment.Count < 1 || file.Sections.Count != file.Segment.Count)
            {
                SplitFactory.Split(file, ImproveSoundService.CurrentItem.Trim);
            }
            return file;
        }

        #endregion

        /// <summary>
        /// 現在ファイルのインデックス
        /// </summary>
        public static int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
            set
            {
                // Out-of-range values are ignored without error, so currentIndex stays a valid
                // index or -1.
                if (ContainsIndex(value))
                {
                    currentIndex = value;
                }
            }
        }

        /// <summary>
        /// 現在編集中のファイルデータ
        /// </summary>
        public static QSoundFile CurrentItem
        {
            get
            {
                // Returns null before the first successful Open and after Close.
                if (ContainsIndex(currentIndex))
                {
                    return collection[currentIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public static void Close()
        {
            // Dialogs are closed the same way as in Open, then the list is emptied and the index
            // reset, so CurrentItem becomes null.
            SettingDialog[] openSettingForms = Application.OpenForms.OfType<SettingDialog>().ToArray();
            foreach (SettingDialog form in openSettingForms)
            {
                form.Invoke(new System.Action(() => form.Close()));
            }

            collection.Clear();
            currentIndex = -1;
        }


        /// <summary>
        /// The range is inclusive: 4000 and 48000 pass, while 3999 or 96000 return false and make
        /// the loaders throw M0020.
        /// </summary>
        internal static bool IsSupportedSampleRateForUI(int sampleRate)
        {
            bool isSupport = true;
            try
            {
                //この範囲外の場合UIで表現できない
                if (4000 > sampleRate || 48000 < sampleRate)
                {
                    isSupport = false;
                }
            }
            catch (Exception)
            {
                isSupport = false;
            }
            return isSupport;
        }
    }
}
