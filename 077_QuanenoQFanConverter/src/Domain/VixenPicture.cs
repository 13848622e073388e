using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// The frames of a Vixen sequence, played one after the other. As a picture it has the size
    /// of its frames and shows the first one.
    /// </summary>
    public class VixenPicture : IPicture
    {
        private readonly List<VixenSinglePicture> pictures = new List<VixenSinglePicture>();

        public VixenPicture(IEnumerable<VixenSinglePicture> pictures)
        {
            this.pictures.AddRange(pictures);
        }

        /// <summary>
        /// The id of the first frame.
        /// </summary>
        public int Id { get; set; }

        public IEnumerable<IPicture> Pictures
        {
            get { return this.pictures; }
        }

        public int PictureCount
        {
            get { return this.pictures.Count; }
        }

        public int Resolution
        {
            get { return this.pictures.Count > 0 ? this.pictures[0].Resolution : 0; }
        }

        public int LedCount
        {
            get { return this.pictures.Count > 0 ? this.pictures[0].LedCount : 0; }
        }

        public IPictureDot this[int x, int y]
        {
            get { return this.pictures.First()[x, y]; }
            set { this.pictures.First()[x, y] = value; }
        }
    }
}
