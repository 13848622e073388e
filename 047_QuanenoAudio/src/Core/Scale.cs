namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Represents a scale.
    /// </summary>
    public class Scale
    {
        /// <summary>
        /// Initializes a new instance of the Scale class with the specified scale version and data.
        /// </summary>
        /// <param name="scaleVerm">The scale version.</param>
        /// <param name="data">The scale data.</param>
        public Scale ( int scaleVerm, byte[] data ) {
            // Keeps the data array by reference; it is not copied.
            this.ScaleVer = scaleVerm;
            this.Data = data;
        }

        /// <summary>
        /// Gets the scale version.
        /// </summary>
        public int ScaleVer {
            get;
            private set;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public byte[] Data {
            get;
            private set;
        }
    }
}
