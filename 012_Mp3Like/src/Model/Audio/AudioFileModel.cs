/*
 * Observable wrapper that exposes an AudioFile to bindings: every getter reads the wrapped object,
 * and the setters write into it and raise change notifications by property name. It holds no state
 * of its own. Changes made directly on the AudioFile reach bindings only after a notification,
 * which UpdateRomSize and UpdateDuration raise on demand.
 */
using GalaSoft.MvvmLight;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Model.Audio
{
    /// <summary>
    /// Audio File Information Data Structure
    /// </summary>
    public class AudioFileModel : ObservableObject
    {
        private readonly AudioFile _audioFile;

        /// <summary>
        /// audioFile must not be null, because every member dereferences it.
        /// </summary>
        public AudioFileModel(AudioFile audioFile)
        {
            _audioFile = audioFile;
        }

        public string FileName
        {
            get { return _audioFile.FileName; }
        }

        public string FilePath
        {
            get { return _audioFile.FilePath; }
            set
            {
                _audioFile.FilePath = value;
                RaisePropertyChanged("FilePath");
                // FileName is read from the wrapped object, so its bindings are told to re-read it
                // after a path change.
                RaisePropertyChanged("FileName");
            }
        }

        public int LoudnessValue
        {
            get { return _audioFile.LoudnessValue; }
            set
            {
                // LoudnessValue and QualityType skip notifying when the value is unchanged;
                // FilePath and Duration notify on every set.
                if (value == _audioFile.LoudnessValue) return;
                _audioFile.LoudnessValue = value;
                RaisePropertyChanged("LoudnessValue");
            }
        }

        public QualityTypes QualityType
        {
            get { return _audioFile.Quality; }
            set
            {
                if (value == _audioFile.Quality) return;
                _audioFile.Quality = value;
                RaisePropertyChanged("QualityType");
            }
        }

        public double Duration
        {
            get { return _audioFile.Duration; }
            set
            {
                _audioFile.Duration = value;
                RaisePropertyChanged("Duration");
            }
        }

        /// <summary>
        /// The underlying audio file
        /// </summary>
        public AudioFile AudioFile
        {
            get { return _audioFile; }
        }


        /// <summary>
        /// Audio file type
        /// </summary>
        public AudioTypes AudioType
        {
            get { return _audioFile.AudioType; }
        }

        /// <summary>
        /// The size of the audio file in the ROM
        /// </summary>
        public long RomSize
        {
            get { return _audioFile.RomSize; }
        }

        /// <summary>
        /// Whether the audio file needs to be rebuilt
        /// </summary>
        public bool IsNeedToRebuilded
        {
            get { return _audioFile.IsNeedToRebuilded; }
            // Writes through without raising any notification.
            set { _audioFile.IsNeedToRebuilded = value; }
        }

        /// <summary>
        /// Update the size of the audio file
        /// </summary>
        public void UpdateRomSize()
        {
            // RomSize has no setter here; call this after the wrapped file's size changes so that
            // bindings refresh.
            RaisePropertyChanged("RomSize");
        }

        /// <summary>
        /// UpdateDuration
        /// </summary>
        public void UpdateDuration()
        {
            // Does the same for Duration when it was changed directly on the AudioFile.
            RaisePropertyChanged("Duration");
        }
    }
}
