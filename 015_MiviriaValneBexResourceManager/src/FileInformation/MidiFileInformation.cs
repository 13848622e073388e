namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    /// <summary>
    /// Settings for converting one MIDI file into the chip's channel and play data.
    /// </summary>
    public class MidiFileInformation : ResourceFileInformation
    {
        private int _channel;
        private int _registerPlayIndex;
        private bool _isAdSmooth;
        private bool _isUsedAdsr;

        public MidiFileInformation()
        {
        }

        /// <summary>
        /// Copies the settings into properties; no range check is made on channel or index.
        /// </summary>
        public MidiFileInformation(string label, string filePath, string outputPath, int channel, int registerPlayIndex,
            bool isAdSmooth, bool isUsedAdsr, string tablePath)
            : base(label, filePath, outputPath)
        {
            this.Channel = channel;
            this.RegisterPlayIndex = registerPlayIndex;
            this.IsAdSmooth = isAdSmooth;
            this.IsUsedAdsr = isUsedAdsr;
            this.TablePath = tablePath;
        }

        /// <summary>
        /// The channel number the converted sound will be.
        /// </summary>
        public int Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        /// <summary>
        /// Play index in Play.nsr.
        /// </summary>
        public int RegisterPlayIndex
        {
            get { return _registerPlayIndex; }
            set { _registerPlayIndex = value; }
        }

        /// <summary>
        /// Flag that indicates to use ADSR models.
        /// </summary>
        public bool IsAdSmooth
        {
            get
            {
                return _isAdSmooth;
            }
            set
            {
                _isAdSmooth = value;
            }
        }

        /// <summary>
        /// Flag that indicates to use ADSR.
        /// If this is false, this class uses Release value only.
        /// </summary>
        public bool IsUsedAdsr
        {
            get
            {
                return _isUsedAdsr;
            }
            set
            {
                _isUsedAdsr = value;
            }
        }


        /// <summary>
        /// AR,DR,SL,SR,VOLを記述したファイルのパスを指定。
        /// </summary>
        public string TablePath
        {
            // Left null when built with the parameterless constructor.
            get;
            set;
        }
    }
}
