using System;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files.CSV;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// A picture of the project: drawn points, or a Vixen sequence when Vixen is set.
    /// </summary>
    public class PictureBase : FasData
    {
        private VixenResult _Vixen;

        /// <summary>
        /// Raised with the new sequence whenever Vixen is set.
        /// </summary>
        public event Action<VixenResult> OnVixenChanged;

        public VixenResult Vixen
        {
            get => _Vixen;
            set
            {
                _Vixen = value;
                OnVixenChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// False for a Vixen sequence.
        /// </summary>
        public new bool PictureFile => Vixen == null;
    }
}
